using UnityEngine;

/// <summary>
/// Identifies the different categories of attack.
/// </summary>
public enum EAttackType : byte
{
    /// <summary>
    /// Zero means no attack, so default-initialized data has no attack category.
    /// </summary>
    None = 0,
    Melee,
    Ranged,
}
