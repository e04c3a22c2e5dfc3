/// <summary>
/// Identifies all different combat vfx.
/// </summary>
public enum ECombatVfx
{
    /// <summary>
    /// Attribute values give the prefab folder, prefab name, then timing and scale numbers read by
    /// CombatVfx.
    /// </summary>
    None = 0,
    [CombatVfx("Prefabs/vfx", "vfx_hit", 0.2f, 0f, 1, 1f)]
    GenericHit,
    [CombatVfx("Prefabs/vfx", "vfx_hit_lazer_over", 2.27f, 0f, 1, 1f)]
    GenericRangedHit,
    [CombatVfx("Prefabs/vfx", "vfx_healing", 2f, 0f, 1, 1f)]
    GenericHealing,
}
