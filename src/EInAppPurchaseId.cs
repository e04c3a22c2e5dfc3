/// <summary>
/// Product ids (SKUs) the code names directly; the shops' own SKUs come from the InAppShop templates.
/// </summary>
public static class EInAppPurchaseId
{
    public const string HardCurrencyA = "hard_currency_a";
}
