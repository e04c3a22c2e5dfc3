using BelmeZa;
using UnityEngine;

/// <summary>
/// The clock of a combat: the frame time scaled by TimeScale, so the combat tutorial can stop the
/// fight (0) and let it run again (1).
/// </summary>
public class CombatTimeOperator : MonoSingleton<CombatTimeOperator>
{
    private int mTimeScale = 1;

    public int TimeScale
    {
        get { return mTimeScale; }
        set { mTimeScale = Mathf.Max(0, value); }
    }

    public float DeltaTime
    {
        get { return Time.deltaTime * mTimeScale; }
    }
}
