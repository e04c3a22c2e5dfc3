/*
 * Runs a fixed number of mission slots, sized once from the configuration's concurrentMissions
 * when templates first load, with one AbstractMission and one MissionData per slot index. After a
 * save loads, slots are restored from saved data, or filled with random missions once the user
 * reaches the required level. Each mission is a child GameObject whose component type is looked up
 * by name from its id. Completion posts a notification that stays until that slot's reward is
 * claimed; claiming or skipping destroys the mission and puts a new random one in the slot. Before
 * saving, each slot's state is copied into its MissionData.
 */
using allalor.localization.driver.messaging;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.garrarel.conman.mission.configuration;
using com.garrarel.conman.mission.type;
using UnityEngine;

[RequireComponent(typeof(MissionSkipProvider))]
[RequireComponent(typeof(MissionModuleProvider))]
public class MissionModule : ConfigurableModule<MissionModule, MissionConfiguration>
{
    /// <summary>
    /// Raised by SkipMissionAtIndex with whether the skip happened and the slot index.
    /// </summary>
    public event Action<Boolean, Int32> MissionSkipped;
    /// <summary>
    /// Raised with the slot index after a reward is given and the slot refilled;
    /// completion-notification handlers wait for their own index.
    /// </summary>
    public event Action<Int32> MissionRewardClaimed;

    private MissionModuleProvider mMissionModuleProvider;

    private MissionSkipProvider mMissionSkipProvider;


    /// <summary>
    /// Parallel to mSaveStateDataList: entry i of each belongs to slot i. Both hold null entries
    /// until filled, and a removed mission leaves null behind.
    /// </summary>
    private readonly List<AbstractMission> mActiveMissionList = new List<AbstractMission>(4);
    private readonly List<MissionData> mSaveStateDataList = new List<MissionData>(4);
    /// <summary>
    /// Scratch list reused by IsMissionActive and cleared on each call.
    /// </summary>
    private List<EMission> usedIdList = new List<EMission>(4);

    /// <summary>
    /// Slot whose reward claim waits for the claim dialog to end; a single index is held.
    /// </summary>
    private Int32 mClaimedRewardIndex;

    public com.garrarel.conman.mission.configuration.MissionConfiguration Configuration { get; private set; }
    public ConsoleLog Log { get; private set; }


    public Boolean IsMissionSkippable { get { return mMissionSkipProvider.IsMissionSkippable; } }
    /// <summary>
    /// Read live from the configuration, while the slot lists are sized only on the first template
    /// load.
    /// </summary>
    public Int32 ActiveMissionsCount { get { return Configuration.concurrentMissions; } }
    public Boolean IsMissionsAvailable { get; private set; }


    /// <summary>
    /// Clearing MissionRewardClaimed also drops any pending notification-cancel handlers; module
    /// events are unsubscribed only where the module still exists.
    /// </summary>
    protected override void Destroy()
    {
        MissionRewardClaimed = null;

        if (SaveModule.IsInstantiated)
        {
            SaveModule.Instance.SaveStateLoaded -= OnSaveStateLoaded;
            SaveModule.Instance.SaveStateSaving -= OnSaveStateSaving;
        }

        if (InventoryModule.IsInstantiated)
        {
            InventoryModule.Instance.ExperienceChanged -= OnExperienceChanged;
        }
    }

    /// <summary>
    /// The providers sit on the same GameObject, which the RequireComponent attributes enforce.
    /// </summary>
    protected override void OnModuleReady()
    {
        mMissionModuleProvider = GetComponent<MissionModuleProvider>();
        mMissionSkipProvider = GetComponent<MissionSkipProvider>();

        Log = Logger.GetConsoleLog(ELogCategory.Mission);


        SaveModule.Instance.SaveStateLoaded += OnSaveStateLoaded;
        SaveModule.Instance.SaveStateSaving += OnSaveStateSaving;
    }

    /// <summary>
    /// Runs on every template update, but the lists grow only on the first load, so later updates
    /// leave the slot count unchanged.
    /// </summary>
    protected override void OnTemplateFilesUpdated()
    {
        Configuration = IsConfigurationOverride ? m_ConfigurationOverride.Data : TemplateManager.Instance.GetFirstTemplate<com.garrarel.conman.mission.configuration.MissionConfiguration>();

        mMissionModuleProvider.RefreshAvailableTemplates();

        if (!TemplateManager.Instance.IsFirstTemplatesLoading) { return; }

        Int32 activeMissionCount = ActiveMissionsCount;

        mActiveMissionList.Capacity = activeMissionCount;
        // Adds a block of nulls so slots can be set by index; concurrentMissions 3 gives three
        // null entries in each list. Slot indexing before this has run would throw.
        mActiveMissionList.AddRange(new AbstractMission[activeMissionCount]);

        mSaveStateDataList.Capacity = activeMissionCount;
        mSaveStateDataList.AddRange(new MissionData[activeMissionCount]);
    }

    /// <summary>
    /// Empties every slot but keeps the list sizes, so a later save load can refill them by index.
    /// </summary>
    protected override void OnSaveStateUnloaded()
    {
        InventoryModule.Instance.ExperienceChanged -= OnExperienceChanged;

        Int32 activeMissionCount = Configuration.concurrentMissions;
        for (Int32 i = 0; i < activeMissionCount; i++)
        {
            RemoveMission(i);
            mSaveStateDataList[i] = null;
        }
    }


    /// <summary>
    /// Reads the active save state rather than the argument. A user below levelRequirement gets no
    /// missions yet, and ExperienceChanged is watched until the level is reached.
    /// </summary>
    private void OnSaveStateLoaded(GenericSaveState aStatusCode)
    {
        GenericSaveState saveState = SaveModule.Instance.ActiveSaveState;

        if (saveState.MissionList == null)
        {
            // An absent list becomes an empty one, which LoadActiveMissionsFromSaveState treats as
            // a fresh start.
            saveState.MissionList = new List<MissionData>(ActiveMissionsCount);
        }

        Byte userLevel = InventoryModule.Instance.UserLevel;

        if (userLevel < Configuration.levelRequirement)
        {
            IsMissionsAvailable = false;
            InventoryModule.Instance.ExperienceChanged += OnExperienceChanged;
            return;
        }

        IsMissionsAvailable = true;

        // Available missions are refreshed before any slot is filled, since creation and random
        // picks both query the provider.
        mMissionModuleProvider.RefreshAvailableMissions();

        mMissionSkipProvider.LastMissionSkipTimestamp = saveState.LastMissionSkipTimestamp;


        LoadActiveMissionsFromSaveState(saveState);
    }
    /// <summary>
    /// Below levelRequirement nothing is written, so the saved MissionList stays as it was.
    /// </summary>
    private void OnSaveStateSaving(GenericSaveState aSaveState)
    {
        Byte userLevel = InventoryModule.Instance.UserLevel;
        if (userLevel < Configuration.levelRequirement)
        {
            return;
        }

        Int32 activeMissionCount = ActiveMissionsCount;
        for (Int32 i = 0; i < activeMissionCount; i++)
        {
            AbstractMission mission = mActiveMissionList[i];

            // Updates the slot's existing MissionData in place; the save list then receives these
            // same objects, not copies.
            MissionData saveData = mSaveStateDataList[i];
            saveData.ReferenceIdentifier = (Byte)mission.MissionId;
            saveData.Progress = mission.ProgressCount;
            saveData.Target = mission.ObjectiveCount;
            saveData.CompletionRewardData = mission.CompletionRewardData;
            saveData.MissionStartTotalPlayTime = mission.MissionStartTotalPlayTime;
        }

        // The save list is rebuilt to one entry per slot, in slot order.
        aSaveState.MissionList.Clear();
        aSaveState.MissionList.AddRange(mSaveStateDataList);
    }

    /// <summary>
    /// Runs on each experience change while the user is below the requirement. The first call at or
    /// above it unsubscribes, fills every slot, marks missions available, calls SpawnJerry and
    /// saves at once.
    /// </summary>
    private void OnExperienceChanged()
    {
        Byte userLevel = InventoryModule.Instance.UserLevel;
        if (userLevel < Configuration.levelRequirement)
        {
            return;
        }

        InventoryModule.Instance.ExperienceChanged -= OnExperienceChanged;

        mMissionModuleProvider.RefreshAvailableMissions();

        CreateInitialMissions();
        IsMissionsAvailable = true;

        CrowdComponent.Instance.SpawnJerry();

        SaveModule.Instance.SaveCurrentState(true);
    }


    /// <summary>
    /// No range check: an index outside the slot list throws, and an empty slot returns null.
    /// </summary>
    public AbstractMission GetActiveMissionAtIndex(Int32 aIndex)
    {
        return mActiveMissionList[aIndex];
    }

    private void AddMissionListener(AbstractMission aMission)
    {
        aMission.MissionCompleted += OnMissionCompletedEventHandler;
    }

    private void RemoveMissionListener(AbstractMission aMission)
    {
        aMission.MissionCompleted -= OnMissionCompletedEventHandler;
    }

    /// <summary>
    /// An empty saved list means no missions were stored, so every slot starts fresh. Otherwise
    /// each slot takes the saved entry at its index: with 3 slots and 2 saved entries, slot 2 gets
    /// a new MissionData. Saved entries past the slot count are ignored.
    /// </summary>
    private void LoadActiveMissionsFromSaveState(GenericSaveState aSaveState)
    {
        List<MissionData> savedMissionList = aSaveState.MissionList;

        if (savedMissionList.Count == 0)
        {
            CreateInitialMissions();
        }
        else
        {
            Int32 missionCount = ActiveMissionsCount;
            for (Int32 i = 0; i < missionCount; i++)
            {
                MissionData saveData = i < savedMissionList.Count ? savedMissionList[i] : new MissionData();
                mSaveStateDataList[i] = saveData;

                AbstractMission activeMission = CreateMission(saveData);
                if (activeMission == null)
                {
                    // A blank slot (None) or a mission no longer available gets a new one, as a fresh start does.
                    SetNewRandomMission(i);
                    continue;
                }
                mActiveMissionList[i] = activeMission;
                Log.Log("Active User Mission: " + activeMission);

                // Attached after Initialize has run, so a mission restored at or above its target
                // raised MissionCompleted before this handler existed.
                AddMissionListener(activeMission);
            }
        }
    }

    private void CreateInitialMissions()
    {
        Int32 missionCount = ActiveMissionsCount;
        for (Int32 i = 0; i < missionCount; i++)
        {
            // Each slot gets a new MissionData before its mission is chosen, because
            // SetNewRandomMission writes the id into it.
            mSaveStateDataList[i] = new MissionData();
            SetNewRandomMission(i);
        }
    }

    /// <summary>
    /// The slot being replaced is already null, so its former id is not excluded from the random
    /// pick.
    /// </summary>
    private void SetNewRandomMission(Int32 aIndex)
    {
        EMission newMissionId = GetRandomUnusedMissionId();
        // With no unused id the slot is left as it is, and the forced override below is not
        // applied either.
        if (newMissionId == EMission.None)
        {
            Log.Log("Cannot create Mission with Id 'None'", ELogLevel.Error);
            return;
        }

        // With an override, slot i takes ForcedMissionsList[i] in place of the random id, for
        // slots within that array.
        if (IsConfigurationOverride && aIndex < m_ConfigurationOverride.ForcedMissionsList.Length)
        {
            newMissionId = m_ConfigurationOverride.ForcedMissionsList[aIndex];
        }

        AbstractMission newMission = CreateMission(newMissionId);
        if (newMission == null)
        {
            Log.Log("Mission with Id '"+ newMissionId + "' could not be created.", ELogLevel.Error);
            return;
        }
        mActiveMissionList[aIndex] = newMission;

        AddMissionListener(newMission);

        Log.Log("New Active User Mission: " + newMission);

        // Only the id and progress are reset here; the other fields keep their old values until
        // the next save copies the mission's state over them.
        MissionData initialSaveData = mSaveStateDataList[aIndex];
        initialSaveData.ReferenceIdentifier = (Byte)newMissionId;
        initialSaveData.Progress = 0;
    }

    /// <summary>
    /// Fresh mission: Initialize starts progress at 0 and rolls a new reward.
    /// </summary>
    private AbstractMission CreateMission(EMission aMissionId)
    {
        Mission missionTemplate = mMissionModuleProvider.GetAvailableMission(aMissionId);
        if (missionTemplate == null)
        {
            Log.Log("Template for Mission with Id '" + aMissionId + "' does not exist.", ELogLevel.Error);
            return null;
        }

        AbstractMission mission = CreateMissionGameObject(aMissionId);
        mission.Initialize(missionTemplate);
        return mission;
    }

    /// <summary>
    /// Restored mission: an id of None returns null without logging.
    /// </summary>
    private AbstractMission CreateMission(MissionData aMissionData)
    {
        EMission missionId = (EMission)aMissionData.ReferenceIdentifier;
        if (missionId == EMission.None)
        {
            return null;
        }

        Mission missionTemplate = mMissionModuleProvider.GetAvailableMission(missionId);
        if (missionTemplate == null)
        {
            Log.Log("Template for Mission with Id '" + missionId + "' does not exist.", ELogLevel.Error);
            return null;
        }

        AbstractMission mission = CreateMissionGameObject(missionId);
        mission.Initialize(missionTemplate, aMissionData);
        return mission;
    }

    private AbstractMission CreateMissionGameObject(EMission aMissionId)
    {
        // The class is chosen by name: an id whose numeric value is 17 gives "Mission17", so each
        // EMission needs a class of that name in the global namespace.
        String missionName = "Mission" + (Int32)aMissionId;

        GameObject missionGameObject = new GameObject(missionName);
        // Parented to the module, so destroying the module also destroys its missions.
        missionGameObject.transform.SetParent(transform, false);

        Type missionType = Type.GetType(missionName);

        // AddComponent returns before Unity calls Start, so the caller's Initialize runs before
        // StartMission.
        return missionGameObject.AddComponent(missionType) as AbstractMission;
    }


    /// <summary>
    /// The completion notification stays up until MissionRewardClaimed reports the index of the slot
    /// that held this mission when it completed. At that point the handler unsubscribes itself.
    /// </summary>
    private void OnMissionCompletedEventHandler(AbstractMission aMission)
    {
        // Unsubscribing first means each mission object is handled once.
        RemoveMissionListener(aMission);

        // Create notification
        ConventionNotificationInfo missionCompletedNotification = new ConventionNotificationInfo(() => { PopupManager.Instance.ShowPopup(EScreen.PopupMission); }, true);
        missionCompletedNotification.ShowButton = true;
        missionCompletedNotification.SetNotificationBanner(new LocalizationId { sectionName = ELocalizationSection.Banner, stringGuid = EBannerStringId.Banner_Mission_Completed });
        missionCompletedNotification.SetNotificationPhoneIconType(EPhoneNotificationIconType.Mission);

        // Cancel notification once the mission reward got claimed
        Int32 missionIndex = mActiveMissionList.IndexOf(aMission);
        // The slot index is captured at completion time; a mission not found in the list gives -1,
        // which no claim matches. The delegate is declared null first so the lambda can refer to
        // itself and unsubscribe when its slot is claimed.
        Action<Int32> cancelMissionCompleteNotification = null;
        cancelMissionCompleteNotification += (index) =>
        {
            if (index == missionIndex)
            {
                MissionRewardClaimed -= cancelMissionCompleteNotification;
                ConventionNotificationManager.Instance.RemoveNotification(missionCompletedNotification);
            }
        };

        MissionRewardClaimed += cancelMissionCompleteNotification;

        ConventionNotificationManager.Instance.AddNotification(missionCompletedNotification);

        // General event logic

        BelmeZa.Messenger.Broadcast("MissionCompleted");

        // Analytics events
        LogMissionCompletedAnalytic(aMission);
    }


    /// <summary>
    /// A refused skip raises MissionSkipped(false, index) and changes nothing. Otherwise the
    /// analytic is logged while the old mission is still in the slot. The slot is then refilled,
    /// the skip time is stored in both the provider and the save state, and the new mission's
    /// startup dialog begins.
    /// </summary>
    public void SkipMissionAtIndex(Int32 aMissionIndex)
    {
        if (!IsMissionSkippable)
        {
            if (MissionSkipped != null) { MissionSkipped(false, aMissionIndex); }
            return;
        }

        LogMissionSkippedAnalytic(mActiveMissionList[aMissionIndex]);

        RemoveMission(aMissionIndex);
        SetNewRandomMission(aMissionIndex);

        mMissionSkipProvider.LastMissionSkipTimestamp = TimeModule.Instance.ServerTimestamp;
        SaveModule.Instance.ActiveSaveState.LastMissionSkipTimestamp = mMissionSkipProvider.LastMissionSkipTimestamp;

        Int32 newMissionDialogId = mActiveMissionList[aMissionIndex].StartupDialogId;
        DialogModule.Instance.StartDialog(newMissionDialogId);

        if (MissionSkipped != null) { MissionSkipped(true, aMissionIndex); }
    }

    public void ClaimMissionReward(Int32 aMissionIndex)
    {
        // Out-of-range indexes are ignored.
        if (aMissionIndex >= mActiveMissionList.Count)
        {
            return;
        }
        AbstractMission mission = mActiveMissionList[aMissionIndex];
        // When the claim dialog starts, the reward waits for DialogEnded; otherwise it is given at
        // once.
        if (DialogModule.Instance.StartDialog(mission.ClaimRewardDialogId))
        {
            DialogModule.Instance.DialogEnded += OnDialogEnded;
            mClaimedRewardIndex = aMissionIndex;
        }
        else
        {
            ClaimMissionRewardInternal(aMissionIndex);
        }
    }

    /// <summary>
    /// Gives the reward, refills the slot and starts the new mission's dialog, then raises
    /// MissionRewardClaimed so the completion notification for this slot is removed.
    /// </summary>
    private void ClaimMissionRewardInternal(Int32 aMissionIndex)
    {
        AbstractMission missionAtIndex = mActiveMissionList[aMissionIndex];
        RewardModule.Instance.GiveReward(missionAtIndex.CompletionRewardData, false);

        RemoveMission(aMissionIndex);
        SetNewRandomMission(aMissionIndex);

        Int32 newMissionDialogId = mActiveMissionList[aMissionIndex].StartupDialogId;
        DialogModule.Instance.StartDialog(newMissionDialogId);

        if (MissionRewardClaimed != null) { MissionRewardClaimed(aMissionIndex); }
    }

    private void OnDialogEnded()
    {
        // Unsubscribes before claiming, because the claim starts another dialog whose end would
        // otherwise trigger a second claim.
        DialogModule.Instance.DialogEnded -= OnDialogEnded;
        ClaimMissionRewardInternal(mClaimedRewardIndex);
    }

    /// <summary>
    /// Out-of-range or empty slots are left alone.
    /// </summary>
    private void RemoveMission(Int32 aMissionIndex)
    {
        if (aMissionIndex >= mActiveMissionList.Count)
        {
            return;
        }

        AbstractMission mission = mActiveMissionList[aMissionIndex];
        if (mission == null)
        {
            return;
        }

        RemoveMissionListener(mission);

        // Destroy gameObject, leftovers will be destroyed in mission class
        GameObject.Destroy(mission.gameObject);
        // The slot is nulled right away, although Unity destroys the object later in the frame.
        mActiveMissionList[aMissionIndex] = null;
    }


    /// <summary>
    /// Only ids in filled slots are excluded; the provider makes the pick, and callers treat
    /// EMission.None as no mission available.
    /// </summary>
    private EMission GetRandomUnusedMissionId()
    {
        Int32 currentUsedMissionCount = mActiveMissionList.Count;

        List<EMission> currentUsedMissionIdList = new List<EMission>(currentUsedMissionCount);
        for (Int32 i = 0; i < currentUsedMissionCount; i++)
        {
            AbstractMission mission = mActiveMissionList[i];
            if (mission != null)
            {
                currentUsedMissionIdList.Add(mission.MissionId);
            }
        }

        return mMissionModuleProvider.GetRandomNonActiveMission(currentUsedMissionIdList);
    }

    private void LogMissionSkippedAnalytic(AbstractMission aMission)
    {
        if (aMission == null) {
            return;
        }

        Mission missionTemplate = mMissionModuleProvider.GetAvailableMission(aMission.MissionId);
        // MissionStarted is true once any progress was made.
        MissionSkippedAnalyticEvent analyticEvent = new MissionSkippedAnalyticEvent { MissionName = missionTemplate.Name, MissionStarted = aMission.ProgressCount > 0 };
        AnalyticsManager.Instance.LogEvent(analyticEvent);
    }

    private void LogMissionCompletedAnalytic(AbstractMission aMission)
    {
        if (aMission == null) { return; }

        Mission missionTemplate = mMissionModuleProvider.GetAvailableMission(aMission.MissionId);

        Single missionStartTotalPlayTime = aMission.MissionStartTotalPlayTime;
        // The play-time difference is divided by 60 and rounded: starting at 120 and completing at
        // 420 gives 300, so Time is 5. The start time comes only from the first IncrementProgress
        // or from save data.
        Int32 timeSeconds = Mathf.RoundToInt((TimeModule.Instance.TotalPlayTime - missionStartTotalPlayTime) / 60.0f);

        MissionCompletedAnalyticEvent analyticEvent = new MissionCompletedAnalyticEvent { MissionName = missionTemplate.Name, Time = timeSeconds };
        AnalyticsManager.Instance.LogEvent(analyticEvent);
    }
    
    /// <summary>
    /// Reports whether a filled slot holds a mission tied to the event; with Mission12 active,
    /// GameEvent2 returns true. GameEvent8, 9 and 10 all map to Mission16. GameEvent6, GameEvent11
    /// to 14 and any event not listed give false.
    /// </summary>
    public Boolean IsMissionActive(EGameEvent gameEventId)
    {
        usedIdList.Clear();
        for (var i = 0; i < mActiveMissionList.Count; i++)
        {
            var mission = mActiveMissionList[i];
            if (mission != null)
            {
                usedIdList.Add(mission.MissionId);
            }
        }
        
        switch (gameEventId)
        {
            case EGameEvent.GameEvent1:
                if (usedIdList.Contains(EMission.Mission1)) return true;
                if (usedIdList.Contains(EMission.Mission2)) return true;
                if (usedIdList.Contains(EMission.Mission3)) return true;
                if (usedIdList.Contains(EMission.Mission4)) return true;
                break;
            case EGameEvent.GameEvent2:
                if (usedIdList.Contains(EMission.Mission12)) return true;
                break;
            case EGameEvent.GameEvent3:
                if (usedIdList.Contains(EMission.Mission22)) return true;
                break;
            case EGameEvent.GameEvent4:
                if (usedIdList.Contains(EMission.Mission23)) return true;
                break;
            case EGameEvent.GameEvent5:
                if (usedIdList.Contains(EMission.Mission25)) return true;
                if (usedIdList.Contains(EMission.Mission24)) return true;
                break;
            case EGameEvent.GameEvent6:
                break;
            case EGameEvent.GameEvent7:
                if (usedIdList.Contains(EMission.Mission13)) return true;
                break;
            case EGameEvent.GameEvent8:
                if (usedIdList.Contains(EMission.Mission16)) return true;
                break;
            case EGameEvent.GameEvent9:
                if (usedIdList.Contains(EMission.Mission16)) return true;
                break;
            case EGameEvent.GameEvent10:
                if (usedIdList.Contains(EMission.Mission16)) return true;
                break;
            case EGameEvent.GameEvent11:
                break;
            case EGameEvent.GameEvent12:
                break;
            case EGameEvent.GameEvent13:
                break;
            case EGameEvent.GameEvent14:
                break;
        }

        return false;
    }
}
