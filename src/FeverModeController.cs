using System;
using System.Collections;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Runs the convention-wide fever mode (the Wray booth party): one fever mode at a time, for the
/// duration asked by the activator that starts it. Its drop settings come from the buff configuration.
/// </summary>
public class FeverModeController : MonoBehaviour
{
    public event Action FeverModeActivated;

    public event Action FeverModeDeactivated;

    public bool IsFeverModeActive { get; private set; }

    public long TotalFeverModes { get; set; }

    public float FeverModeDropInterval { get; private set; }

    public int FeverModeMinimumDrops { get; private set; }

    public int FeverModeMaximumDrops { get; private set; }

    private Coroutine mFeverModeCoroutine;

    public void RefreshConfiguration()
    {
        var lConfiguration = MonoSingleton<BuffModule>.Instance.Configuration;
        if (lConfiguration == null) return;
        FeverModeDropInterval = lConfiguration.feverModeDropInterval;
        FeverModeMinimumDrops = lConfiguration.feverModeMinimumDrops;
        FeverModeMaximumDrops = lConfiguration.feverModeMaximumDrops;
    }

    /// <summary>
    /// Starts a fever mode lasting aDuration seconds; refused while one is running.
    /// </summary>
    internal bool StartFeverMode(float aDuration)
    {
        if (IsFeverModeActive) return false;
        IsFeverModeActive = true;
        TotalFeverModes++;
        if (FeverModeActivated != null) FeverModeActivated();
        mFeverModeCoroutine = StartCoroutine(FeverModeCoroutine(aDuration));
        return true;
    }

    private IEnumerator FeverModeCoroutine(float aDuration)
    {
        yield return new WaitForSeconds(aDuration);
        mFeverModeCoroutine = null;
        IsFeverModeActive = false;
        if (FeverModeDeactivated != null) FeverModeDeactivated();
    }
}
