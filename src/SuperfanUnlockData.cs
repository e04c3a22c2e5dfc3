/*
 * Popup data naming the unlocked superfan, mapped to the PopupSuperfanUnlock screen.
 */
using UnityEngine;

public class SuperfanUnlockData : AbstractPopupData
{
	public Superfan Superfan;
	
	public override EScreen GetPopupType()
	{
		return EScreen.PopupSuperfanUnlock;
	}
}
