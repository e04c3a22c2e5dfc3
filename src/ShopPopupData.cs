using BelmeZa;
using UnityEngine;

/// <summary>
/// Data to give to the shop popup
/// </summary>
public class ShopPopupData : AbstractPopupData
{
    public int Shop;

    /// <summary>
    /// Create new shop popup data
    /// </summary>
    /// <param name="aShop">The shop to open for display</param>
    public ShopPopupData(EShop aShop)
    {
        // Cast through byte, so an EShop value is stored as its low eight bits.
        Shop = (byte)aShop;
        TargetLayer = ConManScreenManager.Instance.GetLayerByName(ELayer.Shop.ToString());
    }

    /// <summary>
    /// Takes a raw shop number, stored unchanged and cast back to EShop by the view.
    /// </summary>
    public ShopPopupData(int aShop)
    {
        Shop = aShop;
        TargetLayer = ConManScreenManager.Instance.GetLayerByName(ELayer.Shop.ToString());
    }

    public override EScreen GetPopupType()
    {
        return EScreen.PopupShop;
    }
}
