/*
 * Identifies the popup as the maximum-level screen type.
 */
using BelmeZa;

public class MaximumLevelPopupData : AbstractPopupData
{
	public override EScreen GetPopupType()
	{
		return EScreen.PopupMaximumLevel;
	}
}
