/*
 * Holds the animation names, as path-like strings, that combat code passes to
 * CombatActorAnimationController. Each name must match a clip in the actor's movie clip library.
 * The groups cover basic movement, spawning, the core fight cycle, knockout, power attacks, revive
 * and hurt. They are static readonly fields, not constants, so they are read at run time rather
 * than copied into the calling code.
 */
using UnityEngine;

public static class CombatAnimationLookup
{
    public static readonly string BasicIdle = "basic/idle";
    public static readonly string BasicRun = "basic/run";
    public static readonly string BasicWalk = "basic/walk";

    public static readonly string SpawnIn = "spawn/in";

    public static readonly string FightAnticipate = "fight/anticipate";
    public static readonly string FightDie = "fight/die";
    public static readonly string FightFromIdle = "fight/from_idle";
    public static readonly string FightIdle = "fight/idle";
    public static readonly string FightMove = "fight/move";
    public static readonly string FightHit = "fight/hit";
    public static readonly string FightHitLand = "fight/hit_land";
    public static readonly string FightJumpback = "fight/jumpback";
    public static readonly string FightLandback = "fight/landback";

    /// <summary>
    /// The knockout clips form an in, loop and out sequence, and there is a separate variant for
    /// landing.
    /// </summary>
    public static readonly string FightKoIn = "fight/ko/in";
    public static readonly string FightKoInLand = "fight/ko/in_land";
    public static readonly string FightKoLoop = "fight/ko/loop";
    public static readonly string FightKoOut = "fight/ko/out";

    /// <summary>
    /// Power moves such as Venom Cleave play in, attack and out in that order.
    /// </summary>
    public static readonly string FightPowerIn = "fight/power/in";
    public static readonly string FightPowerLoop = "fight/power/loop";
    public static readonly string FightPowerAttack = "fight/power/attack";
    public static readonly string FightPowerOut = "fight/power/out";

    public static readonly string FightRevive = "fight/revive";
    public static readonly string FightToIdle = "fight/to_idle";

    public static readonly string HurtOut = "hurt/out";
}
