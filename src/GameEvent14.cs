/*
 * Runs a timed hat party through a small state machine driven by the update manager. Preloading
 * waits for the timer UI resource, then posts a notification on Jerry and moves to TalkToJerry. If
 * the activation time runs out first, the notification is removed, a missed event is logged and
 * the event completes. Clicking the notification shows the start dialog, then StartHatParty puts
 * attendees into party mode and shows a countdown. When the completion time runs out, EndHatParty
 * plays the end dialog and CompleteHatParty leads to Completed, whose next update raises
 * completion. GiveHat is called per attendee during the party to hand out loot.
 */
using System.Collections.Generic;
using com.garrarel.conman.gameevent;
using com.garrarel.conman.gameevent.specialization;
using com.garrarel.conman.reward.loot;
using BelmeZa;
using UnityEngine;

public class GameEvent14 : AbstractGameEvent<JerryLansingsHatPartyGameEvent>, IUpdatable
{
    /// <summary>
    /// Progress is logged on every tenth hat: the 10th, the 20th, and so on.
    /// </summary>
    private const int ProgressAnalyticsReportFrequency = 10;

    private enum EEventState : byte {
        None = 0,
        Preloading = 1,
        TalkToJerry = 2,
        GiveHat = 3,
        Completed = 4
    }

    private EEventState mState;
    private TimeContext mTimeContext;
    private float mActivationTimeLimit;
    private float mCompletionTimeLimit;
    private ConventionNotificationInfo mNotification;
    private RData mTimerRData;
    private HatPartyTimer mTimer;
    private int mHatGiven;
    private readonly List<DooberCreationData> mRewardList = new List<DooberCreationData>();

    // METHODS
    public bool HatPartyIsActive
    {
        // True only while hats are being handed out, from StartHatParty until the completion time
        // runs out.
        get { return mState == EEventState.GiveHat; }
    }

    protected override void StartGameEvent()
    {
        mState = EEventState.Preloading;
        mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
        mActivationTimeLimit = Specialization.activationTimeLimit;
        mCompletionTimeLimit = Specialization.completionTimeLimit;
        mTimerRData = MonoSingleton<ResourceModule>.Instance.Ui.GetHatPartyTimerRData();
        // The load runs in the background here, and OnUpdate polls IsLoaded before showing
        // anything.
        if (!mTimerRData.IsLoaded) {
            mTimerRData.Load();
        }
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    public void OnUpdate()
    {
        switch (mState) {
            case EEventState.Preloading:
                if (!mTimerRData.IsLoaded) {
                    break;
                }

                mNotification = new ConventionNotificationInfo(ShowStartDialog, true);
                mNotification.SetNotificationAlert(CrowdComponent.Instance.Jerry.gameObject);
                mNotification.SetNotificationBanner(mGameEvent.bannerLocalizationId, 3);
                ConventionNotificationManager.Instance.AddNotification(mNotification, false);
                mState = EEventState.TalkToJerry;
                break;

            case EEventState.TalkToJerry:
                // Counts down in convention time, so the limit follows that context's time rather
                // than real time.
                mActivationTimeLimit -= mTimeContext.DeltaTime;
                if (mActivationTimeLimit > 0) {
                    break;
                }

                ConventionNotificationManager.Instance.RemoveNotification(mNotification);
                SendHatPartyMissedAnalyticsEvent();
                mState = EEventState.Completed;
                break;

            case EEventState.GiveHat:
                mCompletionTimeLimit -= mTimeContext.DeltaTime;
                if (mCompletionTimeLimit > 0) {
                    break;
                }
                // Moving to None before EndHatParty stops later updates from calling it again
                // while the end dialog runs. CompleteHatParty later sets Completed.
                mState = EEventState.None;
                EndHatParty();
                break;
            case EEventState.Completed:
                RaiseCompleted();
                // None is an idle state with no case, so RaiseCompleted runs only once.
                mState = EEventState.None;
                break;
        }
    }

    private void ShowStartDialog()
    {
        // A dialog that starts delays the party until it ends. If it does not start, the party
        // begins at once.
        if (MonoSingleton<DialogModule>.Instance.StartDialog(Specialization.startDialogId)) {
            MonoSingleton<DialogModule>.Instance.DialogEnded += StartHatParty;
            return;
        }
        StartHatParty();
    }

    private void StartHatParty()
    {
        // Removing itself first means a later DialogEnded does not restart the party.
        MonoSingleton<DialogModule>.Instance.DialogEnded -= StartHatParty;
        mState = EEventState.GiveHat;
        CrowdComponent.Instance.Attendees.ForEach(attendant => attendant.StartHatParty());
        var containerGameObject = MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>().m_Container;

        var instance = (GameObject) GameObject.Instantiate(mTimerRData.target);
        instance.transform.SetParent(containerGameObject.transform, false);
        mTimer = instance.GetComponent<HatPartyTimer>();
        // mCompletionTimeLimit still holds its full value here, because it only counts down in the
        // GiveHat state.
        mTimer.TimeLeft = mTimer.InitialTime = mCompletionTimeLimit;
        mTimer.StartTimer();
    }

    public void GiveHat(AttendantController aAttendant)
    {
        mHatGiven++;
        if (mHatGiven % ProgressAnalyticsReportFrequency == 0) {
            SendHatPartyProgressAnalyticsEvent();
        }

        // Each loot table in the specialization adds one probability-drawn reward, and all of them
        // spawn at the attendee.
        for (int i = 0; i < Specialization.collectionLootTableList.Count; i++) {
            var lootTable = MonoSingleton<RewardModule>.Instance.GetLootTableById(Specialization.collectionLootTableList[i]);
            var rewardData = RewardUtil.GetRewardFromProbabilityList(lootTable.rewardList);
            mRewardList.Add(DooberCreationDataUtil.FromRewardData(rewardData));
        }

        MonoSingleton<DooberModule>.Instance.SpawnDoober(aAttendant.transform.position, mRewardList);
        // The shared list is cleared after spawning so the next hat starts from an empty list.
        mRewardList.Clear();
    }

    private void EndHatParty()
    {
        if (CrowdComponent.Instance != null) {
            CrowdComponent.Instance.Attendees.ForEach(attendant => attendant.EndHatParty());
        }

        SendHatPartyCompletedAnalyticsEvent();

        if (MonoSingleton<DialogModule>.Instance.StartDialog(Specialization.endDialogId)) {
            MonoSingleton<DialogModule>.Instance.DialogEnded += CompleteHatParty;
            return;
        }
        CompleteHatParty();
    }

    private void CompleteHatParty()
    {
        MonoSingleton<DialogModule>.Instance.DialogEnded -= CompleteHatParty;
        mTimer.gameObject.Destroy();
        mState = EEventState.Completed;
    }

    protected override void Destroy()
    {
        if (MonoSingleton<UpdateManager>.IsInstantiated) {
            MonoSingleton<UpdateManager>.Instance.Unregister(this);
        }

        // Without a dialog module, there are no dialog handlers left to detach.
        if (!MonoSingleton<DialogModule>.IsInstantiated) {
            return;
        }
        MonoSingleton<DialogModule>.Instance.DialogEnded -= StartHatParty;
        MonoSingleton<DialogModule>.Instance.DialogEnded -= CompleteHatParty;
    }

    public override GameEventData ToSaveData()
    {
        return null;
    }

    private static void SendHatPartyMissedAnalyticsEvent()
    {
        SendAnalyticsEvent("hatPartyMissed");
    }

    private void SendHatPartyProgressAnalyticsEvent()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object> {
            { EAnalyticEventParameter.hatGivenInParty, mHatGiven },
            { EAnalyticEventParameter.attendeesInConvention, CrowdComponent.Instance.Attendees.Count }
        };
        SendAnalyticsEvent("hatPartyProgress", parameters);
    }

    private void SendHatPartyCompletedAnalyticsEvent()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object> {
            { EAnalyticEventParameter.hatGivenInParty, mHatGiven },
            { EAnalyticEventParameter.attendeesInConvention, CrowdComponent.Instance.Attendees.Count }
        };
        SendAnalyticsEvent("hatPartyCompleted", parameters);
    }

    private static void SendAnalyticsEvent(string aEvent, Dictionary<string, object> aDataMap = null)
    {
        // Every analytics event gets the convention level and both play times, which are truncated
        // to whole numbers.
        aDataMap = aDataMap ?? new Dictionary<string, object>();
        InventoryModule inventory = MonoSingleton<InventoryModule>.Instance;
        TimeModule timeModule = MonoSingleton<TimeModule>.Instance;
        aDataMap.Add(EAnalyticEventParameter.conventionLevel, inventory.UserLevel);
        aDataMap.Add(EAnalyticEventParameter.totalPlayTime, (int) timeModule.TotalPlayTime);
        aDataMap.Add(EAnalyticEventParameter.sessionPlayTime, (int) timeModule.SessionPlayTime);

        MonoSingleton<AnalyticsManager>.Instance.LogEvent(new BaseAnalyticEvent
        {
            Name = aEvent,
            GenericParameter = aDataMap
        });
    }
}
