/*
 * Holds two serializable Template types. InventoryConfiguration stores starting soft and hard
 * currency amounts. ParaConConfiguration stores an experience formula string with a list of Reward
 * entries. Neither class acts on its values; both only format them as text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;
using com.garrarel.conman.reward.type;

namespace com.garrarel.conman.inventory.configuration
{
	[Serializable]
	public class InventoryConfiguration : Template {
		
		public int initialSoftCurrency;

		public int initialHardCurrency;
		
		public InventoryConfiguration(): base() {
		}
		
		public override string ToString() {
			return "[InventoryConfiguration initialSoftCurrency=\"" + this.initialSoftCurrency + "\", initialHardCurrency=\"" + this.initialHardCurrency + "\"]";
		}
	}
	
	[Serializable]
	public class ParaConConfiguration : Template {
		
		public string experienceRequiredFormula;
		
		/// <summary>
		/// Printing this list shows only its type name, not the rewards.
		/// </summary>
		public List<Reward> levelUpRewards;
		
		public ParaConConfiguration(): base() {
		}
		
		public override string ToString() {
			return "[ParaConConfiguration experienceRequiredFormula=\"" + this.experienceRequiredFormula + "\", levelUpRewards=\"" + this.levelUpRewards + "\"]";
		}
	}
}
