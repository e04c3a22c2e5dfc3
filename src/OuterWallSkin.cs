using UnityEngine;

/// <summary>
/// An outer wall is a wall that participates in the convention containment that can also be blocked by decorative elements.
/// </summary>
public abstract class OuterWallSkin : MonoBehaviour
{
    /// <summary>
    /// Indicates whether this is the left wall or not.
    /// </summary>
    public bool IsLeftWall;

    /// <summary>
    /// Represents the collider that holds the safe zone found on the outside of an outer wall.
    /// </summary>
    public BoxCollider SafeZone;

    /// <summary>
    /// Resizes this outer wall.
    /// </summary>
    /// <param name="aSize">The new wall size.</param>
    /// <param name="aIsFromEditor">Indicates whether the wall is being resized by the convention editor or not.</param>
    public abstract void AdjustToSize(int aSize, bool aIsFromEditor = false);

    /// <summary>
    /// Applies the safe zone to the outer walls based on a depth value.
    /// </summary>
    /// <param name="aDepth">The depth of the safe zone.</param>
    public abstract void ApplySafeZone(int aDepth);
}
