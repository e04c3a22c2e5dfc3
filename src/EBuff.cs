/// <summary>
/// Buff kinds as bytes: None at zero, then nine buffs.
/// </summary>
public enum EBuff : byte 
{
    None,
    MealProduction,
    BladderControl,
    BoothsDefense,
    Recycling,
    CharismaticPost,
    StaffWorkSpeed,
    ExtraConBag,
    NoGameEvent,
    Critters
}
