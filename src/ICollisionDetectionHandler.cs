/*
 * Notified when a collision with a convention floor object begins or ends.
 */
using UnityEngine;

public interface ICollisionDetectionHandler {
    void OnCollisionEntered(ConventionFloorObject aConventionFloorObject);
    void OnCollisionExited(ConventionFloorObject aConventionFloorObject);
}
