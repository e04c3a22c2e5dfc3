using UnityEngine;

/// <summary>
/// A trigger volume on a floor object (listed in BoothProperties.CollisionDetectorsList). It tells
/// its handler, the owning ConventionFloorObject, when another floor object starts or stops
/// overlapping it, so the level editor can refuse a placement on top of another object.
/// </summary>
public class ConventionFloorObjectCollisionDetection : MonoBehaviour
{
    public ICollisionDetectionHandler Handler;

    private void OnTriggerEnter(Collider aOther)
    {
        ConventionFloorObject other = GetOtherFloorObject(aOther);
        if (other != null && Handler != null)
        {
            Handler.OnCollisionEntered(other);
        }
    }

    private void OnTriggerExit(Collider aOther)
    {
        ConventionFloorObject other = GetOtherFloorObject(aOther);
        if (other != null && Handler != null)
        {
            Handler.OnCollisionExited(other);
        }
    }

    /// <summary>
    /// Null for colliders that belong to no floor object or to this detector's own object.
    /// </summary>
    private ConventionFloorObject GetOtherFloorObject(Collider aOther)
    {
        ConventionFloorObject other = aOther.GetComponentInParent<ConventionFloorObject>();
        if (other == null || other == GetComponentInParent<ConventionFloorObject>())
        {
            return null;
        }
        return other;
    }
}
