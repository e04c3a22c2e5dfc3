using UnityEngine;

/// <summary>
/// The speed bar of a combat actor: idle time fills it (scaled by Multiplier) until it reaches
/// TargetIdleTime, when the actor may act.
/// </summary>
public class CombatActorSpeedController : MonoBehaviour
{
    public SliderIgloo SpeedBarSlider;

    /// <summary>
    /// Seconds of idle time that fill the bar.
    /// </summary>
    public float TargetIdleTime;

    /// <summary>
    /// Speed of filling; buffs raise it and a paralysis sets it to zero.
    /// </summary>
    public float Multiplier = 1.0F;

    private float mTimeSpentIdle;

    public float TimeSpentIdle
    {
        get { return mTimeSpentIdle; }
        set
        {
            mTimeSpentIdle = Mathf.Max(0.0F, value);
            UpdateSpeedBar();
        }
    }

    /// <summary>
    /// Fill ratio of the bar, from 0 to 1 (1 when no idle time is needed).
    /// </summary>
    public float NormalizedSpeed
    {
        get { return TargetIdleTime > 0.0F ? Mathf.Clamp01(mTimeSpentIdle / TargetIdleTime) : 1.0F; }
    }

    public bool IsSpeedBarFilled
    {
        get { return mTimeSpentIdle >= TargetIdleTime; }
    }

    public void AdvanceTime(float aDeltaTime)
    {
        TimeSpentIdle = Mathf.Min(mTimeSpentIdle + aDeltaTime * Multiplier, Mathf.Max(TargetIdleTime, 0.0F));
    }

    public void ResetTimeSpentIdle()
    {
        TimeSpentIdle = 0.0F;
    }

    public void ShowSpeedBar()
    {
        if (SpeedBarSlider != null)
        {
            SpeedBarSlider.gameObject.SetActive(true);
        }
    }

    public void HideSpeedBar()
    {
        if (SpeedBarSlider != null)
        {
            SpeedBarSlider.gameObject.SetActive(false);
        }
    }

    private void UpdateSpeedBar()
    {
        if (SpeedBarSlider != null)
        {
            SpeedBarSlider.value = NormalizedSpeed;
        }
    }
}
