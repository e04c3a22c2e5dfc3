/*
 * Declares the string names used with DeltaDNA Engage: a decision point, game parameter names and
 * JSON keys. It also declares a serializable pair of a reference id and a price modifier.
 */
using System;

public class EDecisionPoint
{
	public const string GameStart = "GameStart";
}

/// <summary>
/// Each shop has two price parameters, a per-item modifier and a global modifier, for both the con
/// bag and soft currency shops.
/// </summary>
public class EEngageGameParameter
{
	public const string conBagShopItemPriceModifier = "conBagShopItemPriceModifier";
	public const string conBagShopItemPriceGlobalModifier = "conBagShopItemPriceGlobalModifier";
	public const string softCurrencyShopItemPriceModifier = "softCurrencyShopItemPriceModifier";
	public const string softCurrencyShopItemPriceGlobalModifier = "softCurrencyShopItemPriceGlobalModifier";
	public const string inAppPurchaseShopId = "inAppPurchaseShopId";
}

public class EEngageJSONKey
{
	public const string heading = "heading";
	public const string message = "message";
	public const string parameters = "parameters";
	public const string referenceId = "referenceId";
	public const string priceModifier = "priceModifier";
}

/// <summary>
/// The field names are spelled the same as the referenceId and priceModifier JSON keys above.
/// </summary>
[Serializable]
public class ItemModifier
{
	public int referenceId;
	public int priceModifier;
}
