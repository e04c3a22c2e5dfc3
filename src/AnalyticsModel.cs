/*
 * Defines the analytics event name strings and, for several event types, builds the parameter
 * dictionary that goes with each event. Every event class sets Name in its constructor from an
 * EAnalyticEvent constant and keeps its own values in settable properties. Its GetData override
 * reads those properties when called, keys them with EAnalyticEventParameter constants and merges
 * them with the inherited GenericParameter. Properties must therefore be set before GetData is
 * called. ConventionLevelUpAnalyticEvent is the exception: it adds nothing of its own and passes
 * GenericParameter straight through.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A class of string constants rather than an enum, so each member is already the exact string that
/// gets stored in Name. Several constants here have no matching event class in this file.
/// </summary>
public class EAnalyticEvent
{
    public const string shopItemTransaction = "shopItemTransaction";
    public const string shopClosed = "shopClosed";
    public const string ftueStepComplete = "ftueStepComplete";
    public const string shopFirstVisit = "shopFirstVisit";
    public const string iapPackCurrencyHard = "iapPackCurrencyHard";

    public const string firstHcPurchase = "firstHcPurchase";
    public const string hcPackCurrencySoft = "hcPackCurrencySoft";
    public const string hcConBagRegular = "hcConBagRegular";
    public const string hcConBagGold = "hcConBagGold";
    public const string transactionStartedCompleted = "transactionStartedCompleted";
    public const string transactionStartedCancelled = "transactionStartedCancelled";
    public const string notEnoughHardCurrency = "notEnoughHardCurrency";

    public const string boothAssembled = "boothAssembled";
    public const string hcBoothAssembledRushed = "hcBoothAssembledRushed";
    public const string floorExpansion = "floorExpansion";
    public const string vipHired = "vipHired";
    public const string superFanUnlocked = "superFanUnlocked";
    public const string battleDefeatSuperfanKO = "battleDefeatSuperfanKO";
    public const string hcBattleDefeatSuperfanHealed = "hcBattleDefeatSuperfanHealed";
    public const string conventionLevelUp = "conventionLevelUp";

    public const string shopSecondVisit = "shopSecondVisit";

    public const string missionCompleted = "missionCompleted";
    public const string missionSkipped = "missionSkipped";

    public const string transaction = "transaction";

    public const string attendeeLeaving = "attendeeLeaving";
    public const string situationResolved = "situationResolved";
    public const string battleSend = "battleSend";
    public const string sessionSummary = "sessionSummary";
    public const string acceptedNotification = "acceptedNotification";
    public const string tutorialStepComplete = "tutorialStepComplete";
    public const string hatPartyMissed = "hatPartyMissed";
    public const string hatPartyProgress = "hatPartyProgress";
    public const string hatPartyCompleted = "hatPartyCompleted";
    public const string conBags = "conBags";
    public const string surpriseVipOffline = "surpriseVipOffline";
    public const string surpriseVipMissed = "surpriseVipMissed";
    public const string surpriseVipProgress = "surpriseVipProgress";
    public const string surpriseVipCompleted = "surpriseVipCompleted";
    public const string collectibleCollected = "collectibleCollected";
    public const string collectibleSeriesCompleted = "collectibleSeriesCompleted";
    public const string collectibleTaskCompleted = "collectibleTaskCompleted";

    /// <summary>
    /// From here the member names are PascalCase while the values stay camelCase. For example,
    /// EveryplayFaceCamera holds "everyplayFaceCamera", and only the value string reaches Name.
    /// </summary>
    public const string EveryplayMenu = "everyplayMenu";
    public const string EveryplayFeed = "everyplayFeed";
    public const string EveryplayFaceCamera = "everyplayFaceCamera";
    public const string EveryplayRecord = "everyplayRecord";
    public const string EveryplayShare = "everyplayShare";
    public const string GameEvent = "gameEvent";

    public const string HcSpeedUpStaffTask = "hcSpeedUpStaffTask";

    public const string SaveGameIssue = "saveGameIssue";

    public const string HcConBagsCollectables = "hcConBagsCollectables";
    public const string HcConBagsDeco = "hcConBagsDeco";
    public const string HcConBagSuperFanButtons = "hcConBagSuperFanButtons";
    public const string HcConBagThemeBooth = "hcConBagThemeBooth";
}

public class CollectibleCollectedAnalyticEvent : BaseAnalyticEvent
{
    /// <summary>
    /// Name is fixed once per instance here; only the properties below vary between instances.
    /// </summary>
    public CollectibleCollectedAnalyticEvent()
    {
        Name = EAnalyticEvent.collectibleCollected;
    }

    /// <summary>
    /// Both are ints that default to 0, so an unset property is reported as 0 rather than left out
    /// of GetData.
    /// </summary>
    public int CollectibleId { get; set; }
    public int CollectibleCondition { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>()
        {
            {EAnalyticEventParameter.CollectibleId, CollectibleId},
            {EAnalyticEventParameter.CollectibleCondition, CollectibleCondition}
        };

        // Union compares whole key-value pairs, not keys alone. If GenericParameter holds one of
        // these keys with an equal value, the duplicate pair is dropped. If it holds the same key
        // with a different value, both pairs survive and ToDictionary throws ArgumentException on
        // the repeated key. Example: CollectibleId 5 here and 5 there merge into one entry, but 5
        // against 7 throws.
        return parameters.Union(GenericParameter)
                         .ToDictionary(k => k.Key, v => v.Value);
    }
}

public class CollectibleSeriesCompletedAnalyticEvent : BaseAnalyticEvent
{
    public CollectibleSeriesCompletedAnalyticEvent()
    {
        Name = EAnalyticEvent.collectibleSeriesCompleted;
    }

    public int CollectibleSeriesId { get; set; }
    public int CollectibleCondition { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>()
        {
            {EAnalyticEventParameter.CollectibleSeriesId, CollectibleSeriesId},
            {EAnalyticEventParameter.CollectibleCondition, CollectibleCondition}
        };

        // This is the same pair-wise merge as for collected collectibles. A series id that also
        // appears in GenericParameter only merges when both values are equal.
        return parameters.Union(GenericParameter)
                         .ToDictionary(k => k.Key, v => v.Value);
    }
}

public class CollectibleTaskCompletedAnalyticEvent : BaseAnalyticEvent
{
    public CollectibleTaskCompletedAnalyticEvent()
    {
        Name = EAnalyticEvent.collectibleTaskCompleted;
    }

    public int CollectibleTaskId { get; set; }
    public int CollectibleCondition { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>()
        {
            {EAnalyticEventParameter.CollectibleTaskId, CollectibleTaskId},
            {EAnalyticEventParameter.CollectibleCondition, CollectibleCondition}
        };

        // Same merge rule: a key clash with GenericParameter succeeds only when the two values are
        // equal.
        return parameters.Union(GenericParameter)
                         .ToDictionary(k => k.Key, v => v.Value);
    }
}

public class ConventionLevelUpAnalyticEvent : BaseAnalyticEvent
{
    public ConventionLevelUpAnalyticEvent()
    {
        Name = EAnalyticEvent.conventionLevelUp;
    }

    public override Dictionary<string, object> GetData()
    {
        // This event has no parameters of its own. The result is exactly what GenericParameter
        // yields, and unlike the other GetData overrides, no new dictionary is built here.
        return GenericParameter;
    }
}

public class EveryplayRecordingAnalyticEvent : BaseAnalyticEvent
{
    public EveryplayRecordingAnalyticEvent()
    {
        Name = EAnalyticEvent.EveryplayRecord;
    }

    /// <summary>
    /// Sent under the TotalRecordings key, and 0 if never set.
    /// </summary>
    public int TotalRecordings { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.TotalRecordings, TotalRecordings}
        };

        return parameters.Union(GenericParameter)
                        .ToDictionary(k => k.Key, v => v.Value);
    }
}

public class EveryplayShareAnalyticEvent : BaseAnalyticEvent
{
    public EveryplayShareAnalyticEvent()
    {
        Name = EAnalyticEvent.EveryplayShare;
        // Starting from string.Empty means GetData reports an empty string, not null, when no
        // target is ever assigned.
        ShareTargetMedia = string.Empty;
    }

    public string ShareTargetMedia { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.ShareTargetMedia, ShareTargetMedia}
        };

        return parameters.Union(GenericParameter)
                         .ToDictionary(k => k.Key, v => v.Value);
    }
}

public class FirstHcPurchaseAnalyticEvent : BaseAnalyticEvent
{
    public FirstHcPurchaseAnalyticEvent()
    {
        Name = EAnalyticEvent.firstHcPurchase;
    }

    /// <summary>
    /// No default is given, so this stays null until set, and a null value is still added to the
    /// dictionary under the purchase key.
    /// </summary>
    public string Purchase { get; set; }

    public int BattleRatio { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>()
        {
            {EAnalyticEventParameter.purchase, Purchase},
            {EAnalyticEventParameter.battleRatio, BattleRatio}
        };

        return parameters.Union(GenericParameter)
                      .ToDictionary(k => k.Key, v => v.Value);
    }
}

public class FloorExpansionAnalyticEvent : BaseAnalyticEvent
{
    public FloorExpansionAnalyticEvent()
    {
        Name = EAnalyticEvent.floorExpansion;
    }

    public int ExpansionCount { get; set; }

    public override Dictionary<string, object> GetData()
    {
        // The property is ExpansionCount, but it is sent under the expansionNumber key, so reports
        // must look for that key.
        var parameters = new Dictionary<string, object>()
        {
            {EAnalyticEventParameter.expansionNumber, ExpansionCount},
        };

        return parameters.Union(GenericParameter)
             .ToDictionary(k => k.Key, v => v.Value);
    }
}
