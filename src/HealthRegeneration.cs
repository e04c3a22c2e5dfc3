/*
 * Restores health on the sibling Health component in a coroutine. StartRegeneration starts the
 * loop unless one is already running. Each tick adds RegenValue while health is below maximum,
 * then waits RegenInterval seconds. At full health the loop either keeps polling or, if asked to
 * stop when full, ends itself. StopRegeneration halts the stored coroutine.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Health))]
public class HealthRegeneration : MonoBehaviour
{
    /// <summary>
    /// 3.333... seconds, which gives three ticks every ten seconds.
    /// </summary>
    private const double REGENERATION_INTERVAL = 3.3333333333333335; // In seconds
    private const int REGENERATION_VALUE = 1;

    private double mRegenInterval = REGENERATION_INTERVAL;
    private int mRegenValue = REGENERATION_VALUE;

    #region Properties
    public double RegenInterval
    {
        get { return mRegenInterval; }
        set
        {
            // The cached WaitForSeconds is rebuilt only on change. The loop reads the field at
            // every wait, so a new interval applies from the next tick.
            if (mRegenInterval != value)
            {
                mRegenInterval = value;
                mWaitForRegenInterval = new WaitForSeconds((float)mRegenInterval);
            }
        }
    }

    public int RegenValue { get { return mRegenValue; } set { mRegenValue = value; } }
    #endregion

    private Health mHealthComponent;
    private IEnumerator mCoroutine;
    private bool mIsRegenerating;
    private bool mIsStoppingWhenHealthFull;
    private WaitForSeconds mWaitForRegenInterval;


    private void Awake()
    {
        mHealthComponent = GetComponent<Health>();
        // The setter may already have built the wait before Awake runs, so it is only created here
        // when still missing.
        if (mWaitForRegenInterval == null)
            mWaitForRegenInterval = new WaitForSeconds((float)mRegenInterval);
    }

    public void StartRegeneration(bool aIsStoppingWhenHealthFull)
    {
        if (mIsRegenerating) return;

        mIsRegenerating = true;
        mIsStoppingWhenHealthFull = aIsStoppingWhenHealthFull;
        mCoroutine = RegenerateHealthCoroutine();
        StartCoroutine(mCoroutine);
    }

    public void StopRegeneration()
    {
        if (!mIsRegenerating) return;

        mIsRegenerating = false;
        StopCoroutine(mCoroutine);
    }

    private IEnumerator RegenerateHealthCoroutine()
    {
        while (true)
        {
            if (mHealthComponent.CurrentHealth < mHealthComponent.MaximumHealth)
                mHealthComponent.RestoreHealth(RegenValue);
            else if (mIsStoppingWhenHealthFull)
            {
                // Clearing the flag here lets a later StartRegeneration launch a fresh loop.
                mIsRegenerating = false;
                yield break;
            }

            yield return mWaitForRegenInterval;
        }
    }

    public override string ToString()
    {
        return string.Format("[HealthRegeneration: Value={0}, Speed={1}]", RegenValue, RegenInterval);
    }
}
