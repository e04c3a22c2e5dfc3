/// <summary>
/// String constants naming six level achievements (levels 5, 10, 15, 20, 25 and 30) and two
/// leaderboards, party starts and visitors; being const, each value is copied into the code that
/// reads it at compile time.
/// </summary>
public static class GPGSIds
{
    public const string achievement_reach_level_20 = "YOUR_ACHIEVEMENT_REACH_LEVEL_20_ID";

    public const string leaderboard_party_started = "YOUR_LEADERBOARD_PARTY_STARTED_ID";

    public const string achievement_reach_level_10 = "YOUR_ACHIEVEMENT_REACH_LEVEL_10_ID";

    public const string leaderboard_visitors = "YOUR_LEADERBOARD_VISITORS_ID";

    public const string achievement_reach_level_25 = "YOUR_ACHIEVEMENT_REACH_LEVEL_25_ID";

    public const string achievement_reach_level_5 = "YOUR_ACHIEVEMENT_REACH_LEVEL_5_ID";

    public const string achievement_reach_level_15 = "YOUR_ACHIEVEMENT_REACH_LEVEL_15_ID";

    public const string achievement_reach_level_30 = "YOUR_ACHIEVEMENT_REACH_LEVEL_30_ID";
}
