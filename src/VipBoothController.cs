/*
 * Runs a VIP booth: queued visitors are admitted one at a time from the head of the queue, and the
 * booth's ready state follows the VIPSystem on the same object. Assignment makes the booth ready;
 * contract expiry makes it not ready, cancels the queue and turns the VIP's loot tables into a
 * collectable reward. Properties fetched from the booth template supply the queue spots and points
 * of interest.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.reward;
using BelmeZa;
using UnityEngine;

public class VipBoothController : BoothController
{
    private QueueController mQueueController;
    private VIPSystem mVIPSystem;

    public QueueController QueueController
    {
        get { return mQueueController ?? (mQueueController = GetComponent<QueueController>()); }
    }

    public VIPSystem VIPSystem
    {
        get { return mVIPSystem ?? (mVIPSystem = GetComponent<VIPSystem>()); }
    }
    public VipBoothProperties VipProperties;

    protected void OnDestroy()
    {
        base.OnDestroy();

        UnhookVIPManager();
    }
    /// <summary>
    /// OnStart reads the QueueSpotArray filled here; with an empty spot list the admission
    /// coroutine is never started.
    /// </summary>
    public override void FetchBoothProperties()
    {
        base.FetchBoothProperties();

        VipProperties = Properties as VipBoothProperties;
        PointsOfInterestHandler.SetPointsOfInterest(VipProperties.PointsOfInterestList);
        QueueController.QueueSpotArray = VipProperties.QueueSpotList.ToArray();
    }

    private SuspendForSeconds mSuspend;

    protected override void OnStart()
    {
        // One one-second wait in convention time, shared by every iteration of the admission loop.
        mSuspend = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, 1f);
        if (QueueController != null && QueueController.QueueSpotArray.Length > 0)
        {
            StartCoroutine(CheckQueueForNewVisitorCoroutine());
        }

        HookVIPManager();
    }

    private void HookVIPManager()
    {
        if (VIPSystem == null)
        {
            return;
        }

        VIPSystem.VIPAssigned += OnVIPAssigned;
        VIPSystem.ContractExpired += OnContractExpired;
    }

    private void UnhookVIPManager()
    {
        if (VIPSystem == null)
        {
            return;
        }

        VIPSystem.VIPAssigned -= OnVIPAssigned;
        VIPSystem.ContractExpired -= OnContractExpired;
    }

    /// <summary>
    /// Any reward bubble still showing from the previous VIP is collected before the booth is
    /// marked ready again.
    /// </summary>
    private void OnVIPAssigned()
    {
        if (RewardSystem.ActiveNotificationBubble != null) {
            RewardSystem.ActiveNotificationBubble.Collect();
        }
        IsReady = true;
    }

    /// <summary>
    /// Without a queue the visitor goes straight to the visitor system; with one, a refused queue
    /// slot cancels the visit and reports false.
    /// </summary>
    public override bool VisitorArrived(Visitor visitor)
    {
        if(QueueController == null)
            return VisitorsSystem.AddVisitor(visitor);

        if(!QueueController.AddVisitor(visitor))
        {
            visitor.CancelVisit();
            return false;
        }

        return true;
    }

    public override void VisitorLeft(Visitor visitor)
    {
        base.VisitorLeft(visitor);
        if (QueueController != null)
        {
            QueueController.RemoveVisitor(visitor);
        }
    }

    /// <summary>
    /// Admits only the visitor in the first spot, and only once it stands within 0.1 units of its
    /// queue position while the visitor system has room. At a distance of 0.05 it is added and
    /// freed from the queue; at 0.2 it waits for a later tick. The loop never ends.
    /// </summary>
    IEnumerator CheckQueueForNewVisitorCoroutine()
    {
        QueueSpot firstSpot = QueueController.QueueSpotArray[0];

        while (true)
        {
            if (!VisitorsSystem.IsAtCapacity
                && firstSpot.Visitor != null
                && Vector3.Distance(firstSpot.Visitor.QueuePosition.position, firstSpot.Visitor.gameObject.transform.position) < .1f)
            {
                VisitorsSystem.AddVisitor(firstSpot.Visitor);
                if (firstSpot.Visitor != null)
                {
                    firstSpot.Visitor.RemovedFromQueue();
                    firstSpot.Visitor = null;
                }
            }

            yield return mSuspend;
        }
    }

    /// <summary>
    /// Runs while VIPSystem still holds the expiring VIP, which is why its template can be read
    /// here. A notification bubble found under the reward system is collected at once.
    /// </summary>
    private void OnContractExpired(VIPSystem aVipSystem)
    {
        List<int> lLootTableIdsList = aVipSystem.AssignedVIP.Template.collectionLootTableList;
        IsReady = false;
        QueueController.CancelAllVisitors();

        RewardSystem.AddCollectableReward(lLootTableIdsList, OnCollectMoney);

        NotificationBubble lNotificationBubble = RewardSystem.GetComponentInChildren<NotificationBubble>();
        if (lNotificationBubble != null)
        {
            lNotificationBubble.Collect();
        }
    }

    public override void OnRotation()
    {
        if (VIPSystem != null && VIPSystem.AssignedVIP != null)
        {
            VIPSystem.AssignedVIP.UpdateFacingDirection();
        }
    }

    /// <summary>
    /// An empty booth plays the generic VIP-booth sound; an occupied one plays the assigned VIP's
    /// voice-over.
    /// </summary>
    public override void PlaySelectionSound()
    {
        VIPController lAssignedVip = VIPSystem.AssignedVIP;
        if (lAssignedVip == null)
        {
            ConManAudioManager.Instance.PlaySFX("sfx_ui_selectVIPbooth");
        }
        else
        {
            MonoSingleton<VipModule>.Instance.PlayAssignVipVoiceOver(lAssignedVip.ReferenceIdentifier);
        }
    }
}
