/// <summary>
/// Parameter-name constants. As with EAnalyticEvent, only the string value is reported: PascalCase
/// members keep camelCase values.
/// </summary>
public class EAnalyticEventParameter
{
    /// <summary>
    /// Each value is the exact case-sensitive key string that gets reported, and in this first
    /// block the member name and its value are spelled the same. Because these are const, the
    /// strings are copied into calling code when it is compiled, so a changed value only takes
    /// effect in callers that are rebuilt.
    /// </summary>
    public const string battleRatio = "battleRatio";
    public const string situationName = "situationName";
    public const string superfan = "superfan";
    public const string price = "price";
    /// <summary>
    /// item1, item2 and item3 are three parallel groups, each with an id key, a Name key and a
    /// Quantity key. A fourth item would need its own three constants written in the same pattern.
    /// </summary>
    public const string item1 = "item1";
    public const string item1Name = "item1Name";
    public const string item1Quantity = "item1Quantity";
    public const string item2 = "item2";
    public const string item2Name = "item2Name";
    public const string item2Quantity = "item2Quantity";
    public const string item3 = "item3";
    public const string item3Name = "item3Name";
    public const string item3Quantity = "item3Quantity";
    public const string superfanToHardCurrency = "superfanToHardCurrency";
    public const string missionName = "missionName";
    public const string missionStarted = "missionStarted";
    public const string shopType = "shopType";
    public const string hatGivenInParty = "hatGivenInParty";
    public const string attendeesInConvention = "attendeesInConvention";
    public const string conventionLevel = "conventionLevel";
    public const string totalPlayTime = "totalPlayTime";
    public const string sessionPlayTime = "sessionPlayTime";
    public const string softCurrency = "softCurrency";
    public const string hardCurrency = "hardCurrency";
    public const string currency = "currency";
    /// <summary>
    /// Casing inside the values is not uniform: ftueID, stepID and packID end in uppercase ID,
    /// while taskId and bundleId do not. Copy each string exactly as written, because keys that
    /// differ only in case are different keys.
    /// </summary>
    public const string ftueID = "ftueID";
    public const string stepID = "stepID";
    public const string tutorialID = "tutorialID";
    public const string healthPercent = "healthPercent";
    public const string quantity = "quantity";
    public const string packID = "packID";
    public const string time = "time";
    public const string taskId = "taskId";
    public const string hungerRatio = "hungerRatio";
    public const string bladderRatio = "bladderRatio";
    public const string litterRatio = "litterRatio";
    public const string purchase = "purchase";
    public const string expansionNumber = "expansionNumber";
    public const string bundleId = "bundleId";
    public const string shopVisitTime = "shopVisitTime";
    public const string amountOfCompletedTransaction = "amountOfCompletedTransaction";
    public const string amountOfCancelledTransaction = "amountOfCancelledTransaction";
    public const string delay = "delay";
    /// <summary>
    /// The lowercase "vs" in the middle of this key is part of the value and must be kept as it is.
    /// </summary>
    public const string goldConBagsPurchasedvsGifted = "goldConBagsPurchasedvsGifted";
    public const string transactionName = "transactionName";
    public const string transactionType = "transactionType";
    public const string productsSpent = "productsSpent";
    public const string productsReceived = "productsReceived";
    public const string vIP = "vIP";

    /// <summary>
    /// From here on the member names are PascalCase while their values start in lowercase. Callers
    /// should pass the member itself, never its name typed out as text.
    /// </summary>
    public const string IssueType = "issueType";
    public const string CollectibleId = "collectibleId";
    public const string CollectibleSeriesId = "collectibleSeriesId";
    public const string CollectibleTaskId = "collectibleTaskId";
    public const string CollectibleCondition = "collectibleCondition";
    public const string TotalRecordings = "totalRecordings";
    public const string ShareTargetMedia = "shareTargetMedia";
    public const string TransactionServer = "transactionServer";
    /// <summary>
    /// Unlike the member name, this value ends in uppercase ID, so the key reported is
    /// transactionID.
    /// </summary>
    public const string TransactionId = "transactionID";
    public const string TransactionReceipt = "transactionReceipt";
    public const string TransactionReceiptSignature = "transactionReceiptSignature";
}
