using System;
using com.garrarel.conman.collectible.task;

/// <summary>
/// A running collectible task (CollectibleTask4…10, one class per ECollectibleTask, named
/// "CollectibleTask" + its number). The subclass listens to the game for its kind of progress and
/// calls IncrementProgress or SetProgress. Data.Condition is the condition the task's collectible has
/// reached; progress counts towards the template's unlock target for that condition, and reaching
/// it raises ConditionReached with the next condition (CollectibleTask.GetNextCondition).
/// </summary>
public abstract class AbstractCollectibleTask
{
    private int mProgress;

    public CollectibleTask Template { get; private set; }

    public CollectibleTaskData Data { get; private set; }

    public abstract ECollectibleTask Type { get; }

    /// <summary>
    /// Raised with the task and the condition its collectible has just reached.
    /// </summary>
    public event Action<AbstractCollectibleTask, ECollectibleCondition> ConditionReached;

    public bool IsCompleted
    {
        get { return Data.Condition >= (int)ECollectibleCondition.Signed; }
    }

    private int UnlockTarget
    {
        get { return Template.GetUnlockTarget((ECollectibleCondition)Data.Condition); }
    }

    public void Initialize(CollectibleTask aTemplate, CollectibleTaskData aData)
    {
        Template = aTemplate;
        Data = aData;
        mProgress = (int)Math.Round(Data.NormalizedProgress * UnlockTarget);

        if (!IsCompleted)
        {
            AddListener();
            RefreshProgress();
        }
    }

    public void Dispose()
    {
        RemoveListener();
    }

    protected abstract void AddListener();

    protected abstract void RemoveListener();

    /// <summary>
    /// Recounts the progress from the game's state, for tasks whose progress can be read off it.
    /// </summary>
    public virtual void RefreshProgress()
    {
    }

    protected void IncrementProgress()
    {
        IncrementProgress(1);
    }

    protected void IncrementProgress(int aAmount)
    {
        SetProgress(mProgress + aAmount);
    }

    /// <summary>
    /// Adds a share of the current target (0.1 = a tenth of it).
    /// </summary>
    public void AddNormalizedProgress(double aNormalizedAmount)
    {
        SetProgress((int)Math.Round((Data.NormalizedProgress + aNormalizedAmount) * UnlockTarget));
    }

    /// <summary>
    /// Progress past the target moves the collectible to its next condition and starts the next
    /// target from 0.
    /// </summary>
    protected void SetProgress(int aProgress)
    {
        if (IsCompleted)
        {
            return;
        }

        mProgress = Math.Max(0, aProgress);
        int target = UnlockTarget;
        if (target > 0 && mProgress < target)
        {
            Data.NormalizedProgress = (double)mProgress / target;
            return;
        }

        SetCondition(Template.GetNextCondition((ECollectibleCondition)Data.Condition));
    }

    /// <summary>
    /// Puts the task's collectible at the given condition with no progress towards the next one.
    /// Nothing happens for a condition not above the current one.
    /// </summary>
    public void SetCondition(ECollectibleCondition aCondition)
    {
        if ((int)aCondition <= Data.Condition)
        {
            return;
        }

        Data.Condition = Math.Min((int)aCondition, (int)ECollectibleCondition.Signed);
        Data.NormalizedProgress = 0;
        mProgress = 0;

        if (IsCompleted)
        {
            RemoveListener();
        }

        ConditionReached?.Invoke(this, (ECollectibleCondition)Data.Condition);
    }
}
