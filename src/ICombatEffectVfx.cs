/// <summary>
/// Defines the behavior of combat effect vfx.
/// </summary>
public interface ICombatEffectVfx
{ 
    /// <summary>
    /// Starts fade out of combat vfx.
    /// </summary>
    void Fade();
}
