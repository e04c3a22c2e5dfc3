/*
 * Destroys its own game object once accumulated frame time passes Duration, reading delta time
 * from an assigned TimeContext or else from Unity's Time.deltaTime.
 */
using UnityEngine;

public class AutoDestroyable : MonoBehaviour
{
    #region SERIALIZED PROPERTIES
    public float Elapsed;
    public float Duration;
    public TimeContext TimeContext;
    #endregion

    #region PRIVATE METHODS

    private void Update()
    {
        var realDeltaTime = TimeContext == null ? Time.deltaTime :
            TimeContext.DeltaTime;

        Elapsed += realDeltaTime;

        // The comparison is strict: with Duration 2 and 0.5-second frames, Elapsed reaches 2.0
        // after four frames and the object is destroyed on the fifth.
        if (Elapsed > Duration)
        {
            Destroy(gameObject);
        }

    }
    #endregion

}
