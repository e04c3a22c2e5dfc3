/*
 * Defines analytics events. Each one fixes its event name in the constructor and exposes typed
 * properties that a caller fills before asking for the payload. GetData turns those properties
 * into a string-keyed dictionary under keys from EAnalyticEventParameter, then merges in the
 * shared GenericParameter entries through Union and ToDictionary. Union compares whole key-value
 * pairs, so a generic entry identical to an event entry collapses into one. The same key with a
 * different value survives twice and makes ToDictionary throw. Most events send a fixed set of
 * keys, while the two bag events add some entries only under conditions.
 */
using System.Collections.Generic;

using System.Linq;
using BelmeZa.Core;
using UnityEngine;


#pragma warning restore 168
#pragma warning restore 219

/// <summary>
/// Reports a step identified by FtueID and StepID, both sent as plain integers, so a property left
/// unset goes out as 0.
/// </summary>
public class FtueStepCompleteAnalyticEvent : BaseAnalyticEvent
{
    public FtueStepCompleteAnalyticEvent()
    {
        Name = "ftueStepComplete";
    }

    public int FtueID { get; set; }

    public int StepID { get; set; }

    /// <summary>
    /// Event entries are built first and GenericParameter is appended. If GenericParameter also
    /// held ftueID or stepID with a different value, ToDictionary would see that key twice and
    /// throw ArgumentException.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.ftueID, FtueID},
            {EAnalyticEventParameter.stepID, StepID}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class GameEventAnalyticEvent : BaseAnalyticEvent
{
    public GameEventAnalyticEvent()
    {
        Name = "gameEvent";
    }

    public string SituationName { get; set; }

    /// <summary>
    /// SituationName is added even when null, since a Dictionary&lt;string, object&gt; accepts null
    /// values.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.situationName, SituationName}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class HcBattleDefeatSuperfanHealedAnalyticEvent : BaseAnalyticEvent
{
    public HcBattleDefeatSuperfanHealedAnalyticEvent()
    {
        Name = "hcBattleDefeatSuperfanHealed";
    }

    public string Superfan { get; set; }

    public int HealthPercent { get; set; }

    public int BattleRatio { get; set; }

    public int Price { get; set; }

    /// <summary>
    /// All four values are always sent. Price and BattleRatio here use the same keys as the bag,
    /// pack and speed-up events, so a report that groups by key mixes them.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.superfan, Superfan},
            {EAnalyticEventParameter.healthPercent, HealthPercent},
            {EAnalyticEventParameter.battleRatio, BattleRatio},
            {EAnalyticEventParameter.price, Price}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class HcConBagGoldAnalyticEvent : BaseAnalyticEvent
{
    public HcConBagGoldAnalyticEvent()
    {
        Name = "hcConBagGold";
    }

    public string Item1 { get; set; }

    public string Item2 { get; set; }

    public string Item3 { get; set; }

    public string Item1Name { get; set; }

    public string Item2Name { get; set; }

    public string Item3Name { get; set; }

    public int Item1Quantity { get; set; }

    public int Item2Quantity { get; set; }

    public int Item3Quantity { get; set; }

    public int BattleRatio { get; set; }

    public int SuperfanToHardCurrency { get; set; }

    /// <summary>
    /// Item 1 is always sent, even when Item1 is null. Items 2 and 3 join only when their id string
    /// is non-empty, and each brings its Name and Quantity along. For example, Item1 "a", Item2 "",
    /// Item3 "c" and SuperfanToHardCurrency 0 yield item1, item1Name, item1Quantity, item3,
    /// item3Name, item3Quantity and battleRatio, plus the generic entries.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var dataDictionary = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.item1, Item1},
            {EAnalyticEventParameter.item1Name, Item1Name},
            {EAnalyticEventParameter.item1Quantity, Item1Quantity}
        };

        // Only the id decides here: an Item2Name or Item2Quantity set alongside an empty Item2 is
        // dropped.
        if (!string.IsNullOrEmpty(Item2))
        {
            dataDictionary.Add(EAnalyticEventParameter.item2, Item2);
            dataDictionary.Add(EAnalyticEventParameter.item2Name, Item2Name);
            dataDictionary.Add(EAnalyticEventParameter.item2Quantity, Item2Quantity);
        }
        if (!string.IsNullOrEmpty(Item3))
        {
            dataDictionary.Add(EAnalyticEventParameter.item3, Item3);
            dataDictionary.Add(EAnalyticEventParameter.item3Name, Item3Name);
            dataDictionary.Add(EAnalyticEventParameter.item3Quantity, Item3Quantity);
        }

        // battleRatio is added after the optional items and is always present, including when it
        // is 0.
        dataDictionary.Add(EAnalyticEventParameter.battleRatio, BattleRatio);

        // Zero counts as "no conversion" and omits the key; any non-zero value, negative included,
        // is sent.
        if (SuperfanToHardCurrency != 0)
        {
            dataDictionary.Add(EAnalyticEventParameter.superfanToHardCurrency, SuperfanToHardCurrency);
        }

        var data = dataDictionary
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class HcConBagRegularAnalyticEvent : BaseAnalyticEvent
{
    public HcConBagRegularAnalyticEvent()
    {
        Name = "hcConBagRegular";
    }

    public string Item1 { get; set; }

    public string Item2 { get; set; }

    public string Item3 { get; set; }

    public string Item1Name { get; set; }

    public string Item2Name { get; set; }

    public string Item3Name { get; set; }

    public int Item1Quantity { get; set; }

    public int Item2Quantity { get; set; }

    public int Item3Quantity { get; set; }

    public int BattleRatio { get; set; }

    public int SuperfanToHardCurrency { get; set; }

    /// <summary>
    /// The key layout matches HcConBagGoldAnalyticEvent step for step, so these two events differ
    /// in what they send only by their Name.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var dataDictionary = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.item1, Item1},
            {EAnalyticEventParameter.item1Name, Item1Name},
            {EAnalyticEventParameter.item1Quantity, Item1Quantity}
        };

        if (!string.IsNullOrEmpty(Item2))
        {
            dataDictionary.Add(EAnalyticEventParameter.item2, Item2);
            dataDictionary.Add(EAnalyticEventParameter.item2Name, Item2Name);
            dataDictionary.Add(EAnalyticEventParameter.item2Quantity, Item2Quantity);
        }
        if (!string.IsNullOrEmpty(Item3))
        {
            dataDictionary.Add(EAnalyticEventParameter.item3, Item3);
            dataDictionary.Add(EAnalyticEventParameter.item3Name, Item3Name);
            dataDictionary.Add(EAnalyticEventParameter.item3Quantity, Item3Quantity);
        }

        dataDictionary.Add(EAnalyticEventParameter.battleRatio, BattleRatio);

        if (SuperfanToHardCurrency != 0)
        {
            dataDictionary.Add(EAnalyticEventParameter.superfanToHardCurrency, SuperfanToHardCurrency);
        }

        var data = dataDictionary
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class HcPackCurrencySoftAnalyticEvent : BaseAnalyticEvent
{
    public HcPackCurrencySoftAnalyticEvent()
    {
        Name = "hcPackCurrencySoft";
    }

    public string Item1 { get; set; }

    public int Quantity { get; set; }

    public int BattleRatio { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // A single item with no name field: the item goes under item1 and its amount under
        // quantity, not item1Quantity as in the bag events.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.item1, Item1},
            {EAnalyticEventParameter.quantity, Quantity},
            {EAnalyticEventParameter.battleRatio, BattleRatio},
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class IapPackCurrencyHardAnalyticEvent : BaseAnalyticEvent
{
    public IapPackCurrencyHardAnalyticEvent()
    {
        Name = "iapPackCurrencyHard";
    }

    public string PackID { get; set; }

    public int BattleRatio { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // PackID is sent as given, with no empty check, next to the shared battleRatio key.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.packID, PackID},
            {EAnalyticEventParameter.battleRatio, BattleRatio}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class MissionCompletedAnalyticEvent : BaseAnalyticEvent
{
    public MissionCompletedAnalyticEvent()
    {
        Name = "missionCompleted"; ;
    }

    public string MissionName { get; set; }

    public int Time { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // Time is an integer whose unit is set by the caller; nothing here converts it.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.missionName, MissionName},
            {EAnalyticEventParameter.time, Time}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class MissionSkippedAnalyticEvent : BaseAnalyticEvent
{
    public MissionSkippedAnalyticEvent()
    {
        Name = "missionSkipped";
    }

    public string MissionName { get; set; }

    public bool MissionStarted { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // MissionStarted goes into the payload as a boxed bool, unlike the integer flags elsewhere
        // in this file.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.missionName, MissionName},
            {EAnalyticEventParameter.missionStarted, MissionStarted},
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class NotEnoughHardCurrencyAnalyticEvent : BaseAnalyticEvent
{
    public NotEnoughHardCurrencyAnalyticEvent()
    {
        Name = "notEnoughHardCurrency";
    }

    /// <summary>
    /// With no event-specific fields, the payload is GenericParameter itself. It skips Union and
    /// ToDictionary, so the caller gets whatever GenericParameter returns rather than a newly built
    /// merged dictionary.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        return GenericParameter;
    }
}

public class RushStaffTaskAnalyticEvent : BaseAnalyticEvent
{
    public RushStaffTaskAnalyticEvent()
    {
        // The reported name differs from the class name, so searches for the event in analytics
        // data need this string.
        Name = "hcSpeedUpStaffTask";
    }

    public string StaffTaskName { get; set; }

    public int StaffTaskReferenceIdentifier { get; set; }

    public int SpeedUpCost { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // StaffTaskName reuses the situationName key and SpeedUpCost reuses the price key. These
        // values therefore land in the same columns as the game event and superfan-heal events.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.situationName, StaffTaskName},
            {EAnalyticEventParameter.taskId, StaffTaskReferenceIdentifier},
            {EAnalyticEventParameter.price, SpeedUpCost}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class SaveGameIssueAnalyticEvent : BaseAnalyticEvent
{
    public SaveGameIssueAnalyticEvent()
    {
        Name = "saveGameIssue";
    }

    public string SaveGameIssueType { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // The issue type is a free-form string sent under the IssueType key, with no validation.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.IssueType, SaveGameIssueType}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class SessionSummaryAnalyticEvent : BaseAnalyticEvent
{
    public SessionSummaryAnalyticEvent()
    {
        Name = "sessionSummary";
    }

    public int HungerRatio { get; set; }

    public int BladderRatio { get; set; }

    public int LitterRatio { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // The three ratios are sent as integers exactly as the caller computed them, with no
        // clamping.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.hungerRatio, HungerRatio},
            {EAnalyticEventParameter.bladderRatio, BladderRatio},
            {EAnalyticEventParameter.litterRatio, LitterRatio},
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class ShopFirstVisitAnalyticEvent : BaseAnalyticEvent
{
    public ShopFirstVisitAnalyticEvent()
    {
        Name = "shopFirstVisit";
    }

    public EShop ShopType { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // Enum.ToString sends the member name. If ShopType holds a value that is not a defined
        // member, the number's text is sent instead.
        var data = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.shopType,ShopType.ToString()}
        }
            .Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);

        return data;
    }
}

public class ShopModuleAnalyticEvent : BaseAnalyticEvent
{
    /// <summary>
    /// No Name is assigned here, so the event keeps whatever name BaseAnalyticEvent starts with
    /// unless a caller sets it.
    /// </summary>
    public ShopModuleAnalyticEvent()
    {
    }

    /// <summary>
    /// The caller supplies the whole event-specific payload; it must be assigned before GetData is
    /// called.
    /// </summary>
    public Dictionary<string, object> ShopData { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // A null ShopData makes Union throw ArgumentNullException. A key present in both ShopData
        // and GenericParameter with different values makes ToDictionary throw ArgumentException.
        var data = ShopData.Union(GenericParameter)
            .ToDictionary(k => k.Key, v => v.Value);
        return data;
    }
}
