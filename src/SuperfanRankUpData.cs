/*
 * Popup data naming the superfan that ranked up, mapped to the PopupSuperfanRankUp screen.
 */
using UnityEngine;

public class SuperfanRankUpData : AbstractPopupData
{
	public Superfan Superfan;
	
	public override EScreen GetPopupType()
	{
		return EScreen.PopupSuperfanRankUp;
	}
}
