using System;
using System.Collections;
using BelmeZa;
using com.garrarel.conman.gameevent.specialization;
using UnityEngine;

/// <summary>
/// Surprise guest visit: a VIP walks into the convention (start dialog), pulses around him so
/// attendants come to take pictures, and waits to be escorted out by security. Escorted in time,
/// he hands out his rewards, tweets, raises the hype and leaves; when the visit's duration runs out
/// first he leaves unescorted and the missed-guest dialog is queued.
/// </summary>
public class GameEvent7 : AbstractGameEvent<SurpriseVipGameEvent>
{
    private enum EEventState
    {
        Visiting = 0,
        Escorting = 1,
        Done = 2
    }

    private SurpriseVipData mSaveData;
    private Action mSecurityAssignedCallback;

    public SurpriseVipController SurpriseVip { get; private set; }

    protected override void StartGameEvent()
    {
        if (mSaveData == null)
        {
            mSaveData = new SurpriseVipData
            {
                ReferenceIdentifier = (byte) GameEventId,
                VipReferenceId = (int) Specialization.vipReferenceIdentifier,
                ActivationTimeLimit = Specialization.duration
            };

            MonoSingleton<DialogModule>.Instance.StartDialog(Specialization.startDialogId);
        }

        StartCoroutine(SpawnSurpriseVip());
    }

    protected override void Destroy()
    {
        if (SurpriseVip != null)
        {
            SurpriseVip.GettingEscortedOut -= OnGettingEscortedOut;
        }
    }

    private IEnumerator SpawnSurpriseVip()
    {
        RData lPrefab = MonoSingleton<ResourceModule>.Instance.Npc.GetSurpriseVipPrefabRData();
        yield return lPrefab.Load();

        var lGameObject = (GameObject) Instantiate(lPrefab.target);
        lGameObject.transform.SetParent(CrowdComponent.Instance.VIPContainer.transform, false);
        lGameObject.transform.position = PositionsFinderUtility.FindRandomPositionWithinTheConvention(true);

        SurpriseVip = lGameObject.GetComponent<SurpriseVipController>();
        SurpriseVip.VipReferenceId = (EVip) (byte) mSaveData.VipReferenceId;
        SurpriseVip.Pulsator.PulseInterval = (float) Specialization.vipPulseInterval;
        SurpriseVip.Pulsator.PulseRadius = (float) Specialization.vipPulseRadius;
        SurpriseVip.GettingEscortedOut += OnGettingEscortedOut;

        if (mSecurityAssignedCallback != null)
        {
            Action lCallback = mSecurityAssignedCallback;
            mSecurityAssignedCallback = null;
            AssignSecurityStaff(lCallback);
        }
        else
        {
            StartCoroutine(VisitDuration());
        }
    }

    /// <summary>
    /// Counts down the visit (what is left of it is saved); unescorted at the end, the guest leaves.
    /// </summary>
    private IEnumerator VisitDuration()
    {
        while (mSaveData.ActivationTimeLimit > 0f)
        {
            yield return null;
            mSaveData.ActivationTimeLimit -= Time.deltaTime;
        }

        mSaveData.EventState = (int) EEventState.Done;
        MonoSingleton<GameModule>.Instance.QueueMissedSurpriseVipDialog();
        SurpriseVip.LeaveConvention();
        RaiseCompleted();
    }

    /// <summary>
    /// A security staff is sent: the visit no longer times out, and aCallback gives it the guest
    /// (at once, or once he has arrived).
    /// </summary>
    public void AssignSecurityStaff(Action aCallback)
    {
        if (mSaveData.EventState == (int) EEventState.Done)
        {
            return;
        }

        if (SurpriseVip == null)
        {
            mSecurityAssignedCallback = aCallback;
            return;
        }

        StopAllCoroutines();
        mSaveData.EventState = (int) EEventState.Escorting;
        SurpriseVip.GetEscorted();

        if (aCallback != null)
        {
            aCallback();
        }
    }

    /// <summary>
    /// An attendant took a picture of the guest.
    /// </summary>
    public void TakePicture(AttendantController aAttendant)
    {
        mSaveData.PictureTaken++;
    }

    private void OnGettingEscortedOut(Action aCompleteVisit)
    {
        if (aCompleteVisit != null)
        {
            aCompleteVisit();
        }
    }

    /// <summary>
    /// The guest was escorted out: rewards (in his bubble when he has one), hype, then he leaves.
    /// </summary>
    public void CompleteVisit()
    {
        if (mSaveData.EventState == (int) EEventState.Done)
        {
            return;
        }

        mSaveData.EventState = (int) EEventState.Done;
        Messenger.Broadcast(EMessengerMessage.SurpriseVipEscorted);

        if (MonoSingleton<ConventionModule>.IsInstantiated)
        {
            MonoSingleton<ConventionModule>.Instance.AffectHype(Specialization.hype);
        }

        RewardSystem lRewardSystem = SurpriseVip != null ? SurpriseVip.GetComponent<RewardSystem>() : null;
        if (lRewardSystem != null && Specialization.collectionLootTableList != null && Specialization.collectionLootTableList.Count > 0)
        {
            lRewardSystem.AddCollectableReward(Specialization.collectionLootTableList, LeaveConvention);
        }
        else
        {
            LeaveConvention();
        }
    }

    private void LeaveConvention()
    {
        if (SurpriseVip != null)
        {
            SurpriseVip.LeaveConvention();
        }

        RaiseCompleted();
    }

    public override GameEventData ToSaveData()
    {
        return mSaveData;
    }

    protected override void ApplySaveData(GameEventData aSaveStateData)
    {
        mSaveData = (SurpriseVipData) aSaveStateData;
    }
}
