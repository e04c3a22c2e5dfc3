/*
 * Keeps a coroutine waiting until the delta times read from a provider add up to a duration. The
 * elapsed counter resets when the wait ends, so the same instance can be yielded again.
 */
using UnityEngine;

public class SuspendForSeconds : CustomYieldInstruction
{
    private readonly IDeltaTimeProvider mDeltaTimeProvider;
    private readonly float mSuspensionDuration;
    private float mElapsedTime;

    /// <summary>
    /// Defaults to a one-second wait.
    /// </summary>
    public SuspendForSeconds(IDeltaTimeProvider aDeltaTimeProvider) : this(aDeltaTimeProvider, 1f)
    {
    }

    public SuspendForSeconds(IDeltaTimeProvider aDeltaTimeProvider, float aSuspensionDuration)
    {
        mDeltaTimeProvider = aDeltaTimeProvider;
        mSuspensionDuration = aSuspensionDuration;
    }

    public override bool keepWaiting
    {
        get
        {
            // Each read of keepWaiting adds one delta. With a duration of 1 and a delta of 0.4,
            // the counter reads 0.4, 0.8 and 1.2, and the wait ends on the third read.
            mElapsedTime += mDeltaTimeProvider.DeltaTime;
            var isStillSuspending = mElapsedTime < mSuspensionDuration;

            // Resetting here lets the instance be reused without calling Reset.
            if (!isStillSuspending)
                mElapsedTime = 0;
            
            return isStillSuspending;
        }
    }

    public void Reset()
    {
        mElapsedTime = 0;
    }
}
