using System;
using System.Collections.Generic;
using allalor.conman.ai;
using allalor.conman.input;
using BelmeZa;
using com.garrarel.conman.ad.configuration;
using com.garrarel.conman.reward.loot;
using UnityEngine;

/// <summary>
/// The mascot that wanders the convention and offers a reward for watching an ad. While the ad
/// cooldown runs (or the daily cap is reached) it only wanders; once an ad is available it raises
/// an alert (FairyGuyAdState). Tapping it (or the alert) opens the ad popup; a watched ad puts the
/// prepared rewards in its reward bubble and starts the cooldown.
/// </summary>
[RequireComponent(typeof(RewardSystem))]
public class FairyGuyController : AIController
{
    /// <summary>
    /// What the fairy guy remembers between sessions: last ad view, views that day, and the rewards
    /// of the next ad.
    /// </summary>
    [Serializable]
    public class FairyGuyData
    {
        /// <summary>
        /// Server timestamp (milliseconds) of the last watched ad.
        /// </summary>
        public double LatestAdViewTimestamp;
        public int AdViewCountOnLastDate;
        public bool UncollectedReward;
        public List<RewardData> NextRewardListToCollect = new List<RewardData>();
    }

    public FairyGuyData Data = new FairyGuyData();

    public AdConfiguration Configuration { get; private set; }

    public RewardSystem RewardSystem { get; private set; }

    /// <summary>
    /// Opens the ad popup (tap on the fairy guy or on its alert).
    /// </summary>
    public Action OnClicked;

    private ClickDetector mClickDetector;
    private FairyGuyAdDependency mAdDependency;
    private FairyGuyRewardDependency mRewardDependency;

    private void Start()
    {
        RewardSystem = GetComponent<RewardSystem>();
        Configuration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<AdConfiguration>();
        OnClicked = OpenAdPopup;

        mClickDetector = GetComponentInChildren<ClickDetector>();
        if (mClickDetector != null)
        {
            mClickDetector.OnTouchUpDetection += OnTouchUp;
        }

        if (Data.NextRewardListToCollect == null || Data.NextRewardListToCollect.Count == 0)
        {
            BuildNextRewardList();
        }

        ConventionMover.SetAvoidancePriority(ENavMeshPriority.EventNpc);
        StateMachine.SetGraph(CreateStateMachineGraph());
        StateMachine.StartBehaviour();
    }

    private void OnDestroy()
    {
        if (mClickDetector != null)
        {
            mClickDetector.OnTouchUpDetection -= OnTouchUp;
        }
    }

    /// <summary>
    /// Wander until an ad is available, then alert. A watched ad leaves the rewards waiting in
    /// the bubble (reward state) until collected.
    /// </summary>
    private StateMachineGraph CreateStateMachineGraph()
    {
        var lGraph = new StateMachineGraph(this);
        var lWanderState = new VirtualWanderState();
        var lAdState = new FairyGuyAdState();
        var lRewardState = new FairyGuyRewardState();

        lGraph.AddState(lWanderState, true);
        lGraph.AddState(lAdState);
        lGraph.AddState(lRewardState);

        mAdDependency = new FairyGuyAdDependency();
        var lToAd = new StateTransition(lWanderState, lAdState);
        lToAd.AddDependency(mAdDependency);
        lWanderState.AddTransition(lToAd);

        // Once watched, the cooldown makes the ad unavailable: the rewards wait in the bubble.
        mRewardDependency = new FairyGuyRewardDependency();
        var lToReward = new StateTransition(lAdState, lRewardState);
        lToReward.AddDependency(new AvailableRewardDependency());
        lToReward.AddDependency(mRewardDependency);
        lAdState.AddTransition(lToReward);

        var lRewardToWander = new StateTransition(lRewardState, lWanderState);
        lRewardToWander.AddDependency(new ST_NOT_Dependency(new AvailableRewardDependency()));
        lRewardState.AddTransition(lRewardToWander);

        return lGraph;
    }

    /// <summary>
    /// The ad dependency reads the save data when armed: after the data changed (cheats) it is
    /// armed again.
    /// </summary>
    public void RefreshStateMachineDependency()
    {
        if (StateMachine == null || StateMachine.Graph == null)
        {
            return;
        }

        if (mAdDependency != null)
        {
            mAdDependency.Initialize(StateMachine.Graph);
        }

        if (mRewardDependency != null)
        {
            mRewardDependency.Initialize(StateMachine.Graph);
        }
    }

    /// <summary>
    /// Rolls one reward per loot table of the configuration for the next watched ad.
    /// </summary>
    public void BuildNextRewardList()
    {
        Data.NextRewardListToCollect = new List<RewardData>();

        if (Configuration == null || Configuration.rewardsLootTables == null)
        {
            return;
        }

        foreach (int lLootTableId in Configuration.rewardsLootTables)
        {
            LootTable lLootTable = MonoSingleton<RewardModule>.Instance.GetLootTableById(lLootTableId);
            RewardData lReward = lLootTable != null ? RewardUtil.GetRewardFromProbabilityList(lLootTable.rewardList) : null;
            if (lReward != null && lReward.Type != ERewardType.None && lReward.Quantity > 0)
            {
                Data.NextRewardListToCollect.Add(lReward);
            }
        }
    }

    private void OnTouchUp(TouchInfo aTouchInfo)
    {
        if (OnClicked != null)
        {
            OnClicked();
        }
    }

    private void OpenAdPopup()
    {
        if (RewardSystem.IsWaitingRewardCollection)
        {
            RewardSystem.ActiveNotificationBubble.Collect();
            return;
        }

        var lPopupData = new FairyGuyPopupData();
        lPopupData.PopupClosedCallback = OnAdPopupClosed;
        MonoSingleton<PopupManager>.Instance.ShowPopup(lPopupData);
    }

    /// <summary>
    /// A watched ad (Okay) counts toward the day's cap (a new server day starts the count again)
    /// and hands out the prepared rewards.
    /// </summary>
    private void OnAdPopupClosed(PopupResponse aResponse)
    {
        if (aResponse == null || aResponse.UserResponse != EPopupResponse.Okay)
        {
            return;
        }

        TimeModule lTimeModule = MonoSingleton<TimeModule>.Instance;
        DateTime lLastViewDate = TimeModule.UnixEpoch.AddMilliseconds(Data.LatestAdViewTimestamp).Date;
        Data.AdViewCountOnLastDate = lLastViewDate < lTimeModule.ServerTime.Date ? 1 : Data.AdViewCountOnLastDate + 1;
        Data.LatestAdViewTimestamp = lTimeModule.ServerTimestamp;
        Data.UncollectedReward = true;

        RewardSystem.AddCollectableReward(new List<RewardData>(Data.NextRewardListToCollect), OnRewardCollected, this);
        RefreshStateMachineDependency();
    }

    private void OnRewardCollected()
    {
        Data.UncollectedReward = false;
        BuildNextRewardList();
        RefreshStateMachineDependency();
    }
}
