using UnityEngine;

/// <summary>
/// An inner wall is the wall that holds decorative elements.
/// </summary>
public abstract class InnerWallSkin : MonoBehaviour
{
    /// <summary>
    /// Indicates whether this is the left wall or not.
    /// </summary>
    public bool IsLeftWall;

    /// <summary>
    /// The area hold the safe zone collider.
    /// </summary>
    public BoxCollider SafeZone;

    /// <summary>
    /// Resizes the inner wall.
    /// </summary>
    /// <param name="aSize">The new wall size.</param>
    /// <param name="aIsFromEditor">Indicates whether the wall is being resized by the convention editor or not.</param>
    public abstract void AdjustToSize(int aSize, bool aIsFromEditor = false);

    /// <summary>
    /// Applies the safe zone to the inner walls based on a depth value.
    /// </summary>
    /// <param name="aDepth">The depth of the safe zone.</param>
    public abstract void ApplySafeZone(int aDepth);
}
