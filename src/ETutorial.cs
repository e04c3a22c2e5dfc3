/// <summary>
/// Identifies the tutorial ids.
/// </summary>
public enum ETutorial : byte
{
    /// <summary>
    /// Values match tutorial numbers, so gaps are intended; the special offer tutorial sits apart
    /// at 100.
    /// </summary>
    None = 0,

    Tutorial1 = 1,

    Tutorial2 = 2,

    Tutorial3 = 3,

    Tutorial4Combat = 4,

    Tutorial6Missions = 6,

    Tutorial11DailyReward = 11,

    Tutorial13Collectibles = 13,

    TutorialSpecialOffer = 100,

    /// <summary>
    /// Named by their callers (RewardSystem, EnemyMoveState); their tutorial numbers are not known here.
    /// </summary>
    Money,

    CustomizeBooth,
}
