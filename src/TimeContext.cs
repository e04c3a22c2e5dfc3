/*
 * Frame delta for one context: Unity's scaled or unscaled delta, multiplied by TimeScale.
 */
using UnityEngine;

public class TimeContext : MonoBehaviour, IDeltaTimeProvider
{
    public float DeltaTime
    { get { return (IsUnscaled ? Time.unscaledDeltaTime : Time.deltaTime) * TimeScale; } }

    public bool IsUnscaled;

    public float TimeScale = 1f;
}
