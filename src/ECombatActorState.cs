using System;

/// <summary>
/// Identifies the different states an actor can have.
/// </summary>
[Flags]
public enum ECombatActorState
{
    /// <summary>
    /// Used as flags: KnockedOut is 1 and PowerAbilityActivated is 2, so the two states can be
    /// combined.
    /// </summary>
    None = 0,
    KnockedOut,
    /// <summary>
    /// Indicates if an actor just activated his power ability.
    /// (When he is not defending).
    /// </summary>
    PowerAbilityActivated
}
