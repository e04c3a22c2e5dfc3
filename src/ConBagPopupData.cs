/*
 * Carries the bags to open and a list of forced reward contents into the popup, whose type is
 * PopupConBag.
 */
using System.Collections.Generic;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.reward.loot;
using BelmeZa;
using BelmeZa.Extension.Dotnet;

public class ConBagPopupData : AbstractPopupData
{
    public List<ConBagSaveData> ConBags;
    public List<RewardData> ForcedContent;

    public override EScreen GetPopupType()
    {
        return EScreen.PopupConBag;
    }
}
