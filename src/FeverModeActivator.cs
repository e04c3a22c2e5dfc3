using BelmeZa;
using UnityEngine;

/// <summary>
/// One source of fever mode (Wray booth, organic sausage, big damn cake): it may start the fever
/// mode once its cooldown, counted in seconds from its last fever mode (timestamps in ms), is over.
/// </summary>
public class FeverModeActivator : MonoBehaviour
{
    public double FeverModeLastTimestamp { get; set; }

    /// <summary>Seconds between the end of the fever mode and the next one.</summary>
    public float FeverModeCooldown { get; private set; }

    /// <summary>Seconds a fever mode lasts.</summary>
    public float FeverModeDuration { get; private set; }

    private double CycleMilliseconds
    {
        get { return (FeverModeCooldown + FeverModeDuration) * 1000.0; }
    }

    public bool IsFeverModeAvailable
    {
        get
        {
            var lController = MonoSingleton<BuffModule>.Instance.FeverModeController;
            return (lController == null || !lController.IsFeverModeActive) && GetDurationBeforeNextFeverMode() <= 0;
        }
    }

    /// <summary>Remaining part (0..1) of the cycle begun by the last fever mode.</summary>
    public float GetInitialNormalizedFeverModeCooldown
    {
        get { return CycleMilliseconds <= 0 ? 0f : (float)(GetDurationBeforeNextFeverMode() * 1000.0 / CycleMilliseconds); }
    }

    public void RefreshConfiguration()
    {
        var lConfiguration = MonoSingleton<BuffModule>.Instance.Configuration;
        if (lConfiguration == null) return;
        FeverModeCooldown = lConfiguration.feverModeCooldown;
        FeverModeDuration = lConfiguration.feverModeDuration;
    }

    /// <summary>Seconds left before a fever mode can start again (0 when it can).</summary>
    public double GetDurationBeforeNextFeverMode()
    {
        double lRemaining = FeverModeLastTimestamp + CycleMilliseconds - TimeModule.Instance.ServerTimestamp;
        return lRemaining > 0 ? lRemaining / 1000.0 : 0;
    }

    /// <summary>Ends the cooldown so the fever mode is available at once.</summary>
    public void SetReady()
    {
        FeverModeLastTimestamp = TimeModule.Instance.ServerTimestamp - CycleMilliseconds;
    }

    public void ActivateFeverMode()
    {
        if (!IsFeverModeAvailable) return;
        if (MonoSingleton<BuffModule>.Instance.FeverModeController.StartFeverMode(FeverModeDuration))
        {
            FeverModeLastTimestamp = TimeModule.Instance.ServerTimestamp;
        }
    }
}
