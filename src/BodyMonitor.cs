using UnityEngine;

/// <summary>
/// Hunger and bladder of one attendant (an attendant component). Both rise each second of
/// convention time by the attendee configuration's rates; past the action threshold the attendant
/// is hungry / needs to pee (critical), at the maximum it is starving / can no longer hold it
/// (full). IsPaused freezes both, IsHungerPaused and IsBladderPaused one each. Every
/// litterIncreaseInterval seconds the attendant also throws litterIncreaseValue of litter into the
/// closest bin that is not full.
/// </summary>
public class BodyMonitor : MonoBehaviour, IAttendantComponent
{
    public float Hunger;
    public float Bladder;

    public bool IsPaused;
    public bool IsHungerPaused;
    public bool IsBladderPaused;

    private float mMaximumHunger;
    private float mHungerThreshold;
    private float mHungerPerSecond;
    private float mMaximumBladder;
    private float mBladderThreshold;
    private float mBladderPerSecond;
    private float mLitterValue;
    private float mLitterInterval;
    private float mLitterElapsed;
    private bool mIsInConvention;
    private TimeContext mTimeContext;

    public bool IsHungry { get { return mIsInConvention && Hunger >= mHungerThreshold; } }
    public bool IsStarving { get { return mIsInConvention && Hunger >= mMaximumHunger; } }
    public bool IsBladderCritical { get { return mIsInConvention && Bladder >= mBladderThreshold; } }
    public bool IsBladderFull { get { return mIsInConvention && Bladder >= mMaximumBladder; } }

    private void Update()
    {
        if (!mIsInConvention || IsPaused)
        {
            return;
        }

        if (mTimeContext == null)
        {
            mTimeContext = BelmeZa.MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
        }

        float lDeltaTime = mTimeContext.DeltaTime;

        if (!IsHungerPaused)
        {
            Hunger = Mathf.Min(Hunger + mHungerPerSecond * lDeltaTime, mMaximumHunger);
        }

        if (!IsBladderPaused)
        {
            Bladder = Mathf.Min(Bladder + mBladderPerSecond * lDeltaTime, mMaximumBladder);
        }

        mLitterElapsed += lDeltaTime;
        if (mLitterInterval > 0f && mLitterElapsed >= mLitterInterval)
        {
            mLitterElapsed = 0f;
            ThrowLitter();
        }
    }

    /// <summary>
    /// Into the closest of the convention's available bins (built, not full); with none the litter
    /// is lost.
    /// </summary>
    private void ThrowLitter()
    {
        GarbageBin lClosest = null;
        float lClosestDistance = float.MaxValue;
        foreach (GarbageBin lBin in BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.AvailableTrashCanObjectList)
        {
            float lDistance = lBin != null ? (lBin.transform.position - transform.position).sqrMagnitude : float.MaxValue;
            if (lDistance < lClosestDistance)
            {
                lClosestDistance = lDistance;
                lClosest = lBin;
            }
        }

        if (lClosest != null)
        {
            lClosest.AddLitterQuantity(mLitterValue);
        }
    }

    public void PauseDepletion()
    {
        IsPaused = true;
    }

    public void ResumeDepletion()
    {
        IsPaused = false;
    }

    public void ResetHunger()
    {
        Hunger = 0f;
    }

    public void ResetBladder()
    {
        Bladder = 0f;
    }

    /// <summary>
    /// Raises hunger to the action threshold at once (tutorial).
    /// </summary>
    public void ForceHungry()
    {
        Hunger = Mathf.Max(Hunger, mHungerThreshold);
    }

    /// <summary>
    /// Raises the bladder to the action threshold at once (tutorial).
    /// </summary>
    public void ForceBladderCritical()
    {
        Bladder = Mathf.Max(Bladder, mBladderThreshold);
    }

    #region IAttendantComponent
    public void OnEnterConvention(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController = null)
    {
        mMaximumHunger = (float) aConfiguration.maximumHungerValue;
        mHungerThreshold = (float) aConfiguration.hungerActionThreshold;
        mHungerPerSecond = (float) aConfiguration.hungerIncreasePerSecond;
        mMaximumBladder = (float) aConfiguration.maximumBladderValue;
        mBladderThreshold = (float) aConfiguration.bladderActionThreshold;
        mBladderPerSecond = (float) aConfiguration.bladderIncreasePerSecond;
        mLitterValue = (float) aConfiguration.litterIncreaseValue;
        mLitterInterval = (float) aConfiguration.litterIncreaseInterval;
        mLitterElapsed = 0f;

        Hunger = Random.Range((float) aConfiguration.minimumStartingHungerValue, (float) aConfiguration.maximumStartingHungerValue);
        Bladder = Random.Range((float) aConfiguration.minimumStartingBladderValue, (float) aConfiguration.maximumStartingBladderValue);

        IsPaused = false;
        IsHungerPaused = false;
        IsBladderPaused = false;
        mIsInConvention = true;
    }

    public void OnLeaveConvention()
    {
        mIsInConvention = false;
    }

    public void OnFeaverModeStarted() {}

    public void OnFeaverModeEnded() {}
    #endregion
}
