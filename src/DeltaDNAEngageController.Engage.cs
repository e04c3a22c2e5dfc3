using System;
using System.Collections.Generic;
using DeltaDNA;
using EveryplayMiniJSON;

/// <summary>
/// Asks DeltaDNA's Engage for the game parameters decided at game start: the price modifiers of the
/// soft currency and con bag shops and the in-app purchase shop to show. Until an answer comes (or
/// when it holds no such parameter) there is no modifier: empty lists, -1 for the global modifiers
/// and the shop id.
/// </summary>
public class DeltaDNAEngageController
{
    public DeltaDNAEngageController()
    {
        SoftCurrencyShopItemPriceModifierList = NewEmptyModifier();
        ConBagShopItemPriceModifierList = NewEmptyModifier();
        SoftCurrencyShopItemGlobalPriceModifier = -1;
        ConBagShopItemGlobalPriceModifier = -1;
        InAppPurchaseShopId = -1;
    }

    public ShopModifier SoftCurrencyShopItemPriceModifierList { get; private set; }
    public int SoftCurrencyShopItemGlobalPriceModifier { get; private set; }
    public ShopModifier ConBagShopItemPriceModifierList { get; private set; }
    public int ConBagShopItemGlobalPriceModifier { get; private set; }

    /// <summary>
    /// The hard currency shop to show; -1 means the default. A campaign may override it.
    /// </summary>
    public int InAppPurchaseShopId { get; set; }

    public void RequestGameStartEngagement()
    {
        DDNA.Instance.RequestEngagement(new Engagement(EDecisionPoint.GameStart), OnGameStartEngagement);
    }

    /// <summary>
    /// A null response (request failed) or one without parameters changes nothing.
    /// </summary>
    private void OnGameStartEngagement(Dictionary<string, object> aResponse)
    {
        object parametersObject;
        if (aResponse == null || !aResponse.TryGetValue(EEngageJSONKey.parameters, out parametersObject))
            return;

        var parameters = parametersObject as Dictionary<string, object>;
        if (parameters == null)
            return;

        object value;
        if (parameters.TryGetValue(EEngageGameParameter.softCurrencyShopItemPriceModifier, out value))
            SoftCurrencyShopItemPriceModifierList = ReadModifier(value);
        if (parameters.TryGetValue(EEngageGameParameter.softCurrencyShopItemPriceGlobalModifier, out value))
            SoftCurrencyShopItemGlobalPriceModifier = ReadInt(value, -1);
        if (parameters.TryGetValue(EEngageGameParameter.conBagShopItemPriceModifier, out value))
            ConBagShopItemPriceModifierList = ReadModifier(value);
        if (parameters.TryGetValue(EEngageGameParameter.conBagShopItemPriceGlobalModifier, out value))
            ConBagShopItemGlobalPriceModifier = ReadInt(value, -1);
        if (parameters.TryGetValue(EEngageGameParameter.inAppPurchaseShopId, out value))
            InAppPurchaseShopId = ReadInt(value, -1);
    }

    private static ShopModifier NewEmptyModifier()
    {
        return new ShopModifier { modifier = new List<ItemModifier>() };
    }

    /// <summary>
    /// A modifier list comes as a list of {referenceId, priceModifier} objects, either as is or as
    /// JSON text (a list, or an object holding it under "modifier"). Entries that cannot be read are
    /// skipped.
    /// </summary>
    private static ShopModifier ReadModifier(object aValue)
    {
        var result = NewEmptyModifier();

        object value = aValue;
        var text = value as string;
        if (text != null)
            value = Json.Deserialize(text);

        var holder = value as Dictionary<string, object>;
        if (holder != null && holder.ContainsKey("modifier"))
            value = holder["modifier"];

        var list = value as IList<object>;
        if (list == null)
            return result;

        for (int i = 0; i < list.Count; i++)
        {
            var entry = list[i] as Dictionary<string, object>;
            if (entry == null || !entry.ContainsKey(EEngageJSONKey.referenceId) || !entry.ContainsKey(EEngageJSONKey.priceModifier))
                continue;

            result.modifier.Add(new ItemModifier
            {
                referenceId = ReadInt(entry[EEngageJSONKey.referenceId], 0),
                priceModifier = ReadInt(entry[EEngageJSONKey.priceModifier], 100)
            });
        }

        return result;
    }

    private static int ReadInt(object aValue, int aDefault)
    {
        if (aValue == null)
            return aDefault;
        try
        {
            return Convert.ToInt32(aValue, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            return aDefault;
        }
        catch (InvalidCastException)
        {
            return aDefault;
        }
    }
}
