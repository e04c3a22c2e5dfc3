/*
 * Holds one shared equality comparer per enum type, each the framework's default comparer for that
 * enum, ready to pass to dictionary constructors.
 */
using System.Collections.Generic;

/// <summary>
/// Equality comparers for enum-keyed dictionaries, so lookups compare the values directly instead
/// of boxing each key.
/// </summary>
public static partial class EnumComparer
{
    /// <summary>
    /// These are static readonly, so each comparer is made once when the class is first used, and
    /// every dictionary given it shares the same instance.
    /// </summary>
    public static readonly IEqualityComparer<ECombatOrbType> CombatOrbEnumComparer = EqualityComparer<ECombatOrbType>.Default;
    public static readonly IEqualityComparer<EEnemy> EnemyEnumComparer = EqualityComparer<EEnemy>.Default;
    public static readonly IEqualityComparer<EGameEvent> GameEventEnumComparer = EqualityComparer<EGameEvent>.Default;
    public static readonly IEqualityComparer<EMission> MissionEnumComparer = EqualityComparer<EMission>.Default;
    public static readonly IEqualityComparer<EPhoneNotificationIconType> PhoneNotificationEnumComparer = EqualityComparer<EPhoneNotificationIconType>.Default;
    public static readonly IEqualityComparer<EScreen> ScreenEnumComparer = EqualityComparer<EScreen>.Default;
    public static readonly IEqualityComparer<EVip> VipEnumComparer = EqualityComparer<EVip>.Default;
}
