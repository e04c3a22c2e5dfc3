/*
 * Base component for one mission. Initialize fills it from a mission template, and optionally from
 * saved MissionData. Subclasses feed progress through IncrementProgress or SetProgressCount.
 * CheckCompleteStatus turns reaching the objective into IsCompleted plus a MissionCompleted event.
 * Subclasses supply StartMission and Destroy: Start holds StartMission back until a convention is
 * running, and OnDestroy releases subscribers before calling the subclass Destroy. The generic
 * variant keeps the specialization template typed for subclasses that read its fields.
 */
using allalor.localization.driver.messaging;
using System;
using System.Runtime.CompilerServices;
using com.garrarel.conman.mission.specialization;
using UnityEngine;


public abstract class AbstractMission : MonoBehaviour
{
    /// <summary>
    /// Raised when progress reaches the objective; OnDestroy sets it to null so subscribers are
    /// released with the object.
    /// </summary>
    public event Action<AbstractMission> MissionCompleted;


    [ReadOnly] public EMission MissionId;
    [ReadOnly] public Boolean IsJerryMission;
    [ReadOnly] public Int32 UnlockLevel;

    /// <summary>
    /// CheckCompleteStatus caps ProgressCount at ObjectiveCount at the moment it sets IsCompleted.
    /// </summary>
    public Int32 ObjectiveCount;
    public Int32 ProgressCount;
    public Boolean IsCompleted;

    /// <summary>
    /// Set from TimeModule.TotalPlayTime at the first progress step, or restored from save data;
    /// the module's completion analytic measures from it.
    /// </summary>
    public Single MissionStartTotalPlayTime;

    protected MissionSpecialization mSpecialization;

    public LocalizationId TitleLocalizationId { get; private set; }
    public RewardData CompletionRewardData { get; private set; }
    /// <summary>
    /// Float division: 3 of 4 gives 0.75. An ObjectiveCount of 0, which a saved Target can supply,
    /// yields NaN or infinity instead of throwing.
    /// </summary>
    public Single NormalizedProgress { get { return (Single)ProgressCount / ObjectiveCount; } }
    public Int32 StartupDialogId { get; private set; }
    public Int32 ClaimRewardDialogId { get; private set; }


    protected abstract void Destroy();

    /// <summary>
    /// Checks IsInstantiated before reaching ConventionModule.Instance, then hands over to the
    /// subclass Destroy.
    /// </summary>
    void OnDestroy()
    {
        MissionCompleted = null;
        if (ConventionModule.IsInstantiated)
        {
            ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;
        }
        Destroy();
    }


    /// <summary>
    /// Unity calls Start after the module's Initialize has run on the newly added component, so
    /// StartMission sees the template data; without a running convention the mission waits for
    /// ConventionLaunched.
    /// </summary>
    private void Start()
    {
        OnStart();
        if (ConventionModule.Instance.IsInConvention)
        {
            StartMission();
        }
        else
        {
            ConventionModule.Instance.ConventionLaunched += OnConventionLaunched;
        }
    }
    /// <summary>
    /// Removes itself first, so a later launch does not start the mission a second time.
    /// </summary>
    private void OnConventionLaunched()
    {
        ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;   
        StartMission();
    }
    protected virtual void OnStart() { }
    protected abstract void StartMission();

    public void Initialize(com.garrarel.conman.mission.type.Mission aMissionTemplate)
    {
        Initialize(aMissionTemplate, 0, null);
    }

    /// <summary>
    /// Runs the template path with progress 0, which cannot complete because the objective is at
    /// least 1, and keeps the saved reward and start time. The saved Target and Progress then
    /// replace the template values without the minimum-of-1 rule, and completion is checked again:
    /// Target 5 with Progress 5 restores as completed.
    /// </summary>
    public void Initialize(com.garrarel.conman.mission.type.Mission aMissionTemplate, MissionData aMissionData)
    {
        Initialize(aMissionTemplate, 0, aMissionData.CompletionRewardData, aMissionData.MissionStartTotalPlayTime);
        ObjectiveCount = aMissionData.Target;
        ProgressCount = aMissionData.Progress;
        CheckCompleteStatus();
    }


    public void Initialize(com.garrarel.conman.mission.type.Mission aMissionTemplate, Int32 aProgress, RewardData aCompletionRewardData = null, Single aMissionStartTotalPlayTime = 0.0f)
    {
        GetSpecialization(aMissionTemplate.specializationId);

        MissionId = (EMission)aMissionTemplate.referenceId;
        IsJerryMission = aMissionTemplate.jerryQuest;
        UnlockLevel = aMissionTemplate.unlockLevel;
        // The objective comes from evaluating the template formula; a result of 0 or less becomes
        // 1, so a fresh mission needs at least one step.
        ObjectiveCount = NCalcUtil.Evaluate(aMissionTemplate.objectiveFormula);
        if (ObjectiveCount <= 0) { ObjectiveCount = 1; }
        MissionStartTotalPlayTime = aMissionStartTotalPlayTime;


        ProgressCount = aProgress;

        TitleLocalizationId = aMissionTemplate.titleLocalizationId;

        // When a dialog list is null the previous id is kept, which is 0 on a new component.
        if (aMissionTemplate.startupDialogIdList != null)
        {
            StartupDialogId = aMissionTemplate.startupDialogIdList.Random();
        }

        if (aMissionTemplate.claimRewardDialogIdList != null)
        {
            ClaimRewardDialogId = aMissionTemplate.claimRewardDialogIdList.Random();
        }

        CheckCompleteStatus();

        CompletionRewardData = aCompletionRewardData;
        // A reward passed in from saved data is kept, so restoring does not roll a different
        // reward.
        if (CompletionRewardData != null) { return; }

        // Otherwise one reward is drawn from the loot table's probability list and passed through
        // AdaptSuperfanReward; an unknown loot table leaves CompletionRewardData null.
        com.garrarel.conman.reward.loot.LootTable lootTable = RewardModule.Instance.GetLootTableById(aMissionTemplate.lootTableId);
        if (lootTable != null)
        {
            CompletionRewardData = RewardUtil.GetRewardFromProbabilityList(lootTable.rewardList);
            CompletionRewardData = RewardModule.AdaptSuperfanReward(CompletionRewardData);
        }
    }

    /// <summary>
    /// A null or empty id leaves any existing specialization in place.
    /// </summary>
    protected virtual void GetSpecialization(String aSpecializationTemplatetId)
    {
        if (String.IsNullOrEmpty(aSpecializationTemplatetId))
        {
            return;
        }

        mSpecialization = TemplateManager.Instance.GetTemplate<MissionSpecialization>(aSpecializationTemplatetId);
    }

    protected void IncrementProgress()
    {
        IncrementProgress(1);
    }
    protected void IncrementProgress(Int32 aAmount)
    {
        if (IsCompleted) { return; }

        // The start time is taken at the first step, so time before any progress is not counted.
        if (ProgressCount == 0)
        {
            MissionStartTotalPlayTime = TimeModule.Instance.TotalPlayTime;
        }

        ProgressCount += aAmount;
        CheckCompleteStatus();
    }

    /// <summary>
    /// Sets an absolute value; like IncrementProgress it does nothing after completion, but it
    /// never records a start time.
    /// </summary>
    public void SetProgressCount(Int32 aProgress)
    {
        if (IsCompleted) { return; }

        ProgressCount = aProgress;
        CheckCompleteStatus();
    }

    private void CheckCompleteStatus()
    {
        // Example: objective 5, progress 4, then IncrementProgress(3) gives 7, which is capped to
        // 5 before MissionCompleted is raised.
        if (ProgressCount < ObjectiveCount) { return; }

        IsCompleted = true;
        ProgressCount = ObjectiveCount;
        RaiseMissionCompleted();
    }

    private void RaiseMissionCompleted()
    {
        if (MissionCompleted != null) { MissionCompleted(this); }
    }

    public override String ToString()
    {
        return "[AbstracMission Id=" + MissionId + ", Progress=" + ProgressCount + "/" + ObjectiveCount + "]";
    }
}

/// <summary>
/// Fetches the specialization as T and stores it both in Specialization and in the base
/// mSpecialization.
/// </summary>
public abstract class AbstractMission<T> : AbstractMission where T : MissionSpecialization
{
    public T Specialization;

    protected override void GetSpecialization(string aSpecializationTemplatetId)
    {
        if (string.IsNullOrEmpty(aSpecializationTemplatetId))
        {
            return;
        }

        Specialization = TemplateManager.Instance.GetTemplate<T>(aSpecializationTemplatetId);
        mSpecialization = Specialization;
    }
}
