/*
 * Popup data holding expansion prices as display strings, both defaulting to 99999.
 */
using BelmeZa;

public class FloorExpansionPopupData : AbstractPopupData
{
    public ECurrencyType CurrencyType;
    public string PriceSoft = "99999";
    public string PriceHard = "99999";

    public override EScreen GetPopupType()
    {
        return EScreen.PopupFloorExpansion;
    }
}
