/*
 * Serializable Template of level thresholds for unlocking expansion, camera zoom, booth sales,
 * VIPs, superfans, the NPC panel and decorations. It also holds two Reward fields named as
 * compensation for decorations and theme booths.
 */
using System;

namespace com.garrarel.conman.convention.unlock.configuration
{
	[Serializable]
	public class UnlockConfiguration : com.garrarel.snowstorm.template.Template
	{
		/// <summary>
		/// All thresholds are ints and start at zero on a new instance.
		/// </summary>
		public int levelForConventionExpansion;
		public int levelForCameraZoom;
		public int levelForBoothSales;
		public int levelForVips;
		public int levelForSuperfans;
		public int levelForNpcPanel;
		public int levelForDecorations;
		/// <summary>
		/// These are single Reward objects, not lists, and are null until assigned.
		/// </summary>
		public com.garrarel.conman.reward.type.Reward decorationRewardCompensation;
		public com.garrarel.conman.reward.type.Reward themeBoothRewardCompensation;
	
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[UnlockConfiguration levelForConventionExpansion=\"" + levelForConventionExpansion + "\", levelForCameraZoom=\"" + levelForCameraZoom + "\", levelForBoothSales=\"" + levelForBoothSales + "\", levelForVips=\"" + levelForVips + "\", levelForSuperfans=\"" + levelForSuperfans + "\", levelForNpcPanel=\"" + levelForNpcPanel + "\", levelForDecorations=\"" + levelForDecorations + "\", decorationRewardCompensation=\"" + decorationRewardCompensation + "\", themeBoothRewardCompensation=\"" + themeBoothRewardCompensation + "\"]";
		}
	}
}
