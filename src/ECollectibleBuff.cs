/*
 * Buffs tied to collectibles, mostly earnings, durations and cooldowns, with None at zero.
 */
using UnityEngine;

public enum ECollectibleBuff
{
    None,
    PartyDuration,
    SurpriseVipDuration,
    WrayEarning,
    BoothEarning,
    SkipMissionCooldown,
    SuperfanHype,
    MealEarning,
    ExperienceEarning,
    VipEarning,
    SciFiEarning,
    AllEarning,
    VipDuration,
    WrayPartyCooldown
}
