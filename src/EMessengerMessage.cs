/// <summary>
/// Seventeen message names held as string constants, mostly marking finished player actions such as
/// completed booth sales, served meals, emptied garbage bins and caught troublemakers. Being const,
/// each value is copied into the code that reads it at compile time, so any code comparing messages
/// sees the string value: renaming a constant leaves its text unchanged, while editing a text
/// changes the value every user gets.
/// </summary>
public static class EMessengerMessage
{
    public const string BoothConstructionCompleted = "BoothConstructionCompleted";

    public const string BoothCashCollected = "BoothCashCollected";

    public const string BoothSaleCompleted = "BoothSaleCompleted";

    public const string MealServed = "MealServed";

    public const string GarbageBinEmptied = "GarbageBinEmptied";

    public const string TroublemakerCaught = "TroublemakerCaught";

    public const string CritterSquashed = "CritterSquashed";

    public const string SurveyConducted = "SurveyConducted";

    public const string SuperfanPictureTaken = "SuperfanPictureTaken";

    public const string FlushtergeistExorcised = "FlushtergeistExorcised";

    public const string WrayBoothPartyThrown = "WrayBoothPartyThrown";

    public const string WrayAutographSigned = "WrayAutographSigned";

    public const string SurpriseVipEscorted = "SurpriseVipEscorted";

    public const string MissionCompleted = "MissionCompleted";

    public const string SuperfanReachedMaxRank = "SuperfanReachedMaxRank";

    public const string PlayerDefenseSuccessful = "PlayerDefenseSuccessful";

    public const string PlayerSuperfanAbilityUsed = "PlayerSuperfanAbilitUsed";
}
