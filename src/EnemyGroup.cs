/*
 * Holds an enemy group's members, its leader and its booth rampage state. The first member added
 * becomes leader. Leader-only calls set the target booth, whose click detectors are blocked and
 * whose id is recorded, and DestroyBooth counts down the remaining booths and changes hype.
 * Defeat, by a won combat or a leader's SetDefeated, and any direct LeaveConvention call unblock
 * the recorded booths and end with the LeavingConvention event. That event comes immediately when
 * the group is defeated, or after the leader's SpawnOut animation otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.conman.gameevent.specialization;

public class EnemyGroup : Group
{
    /// <summary>
    /// Fixed limit exposed through DestroyBoothLimit; the countdown itself lives in
    /// RemainingBoothsToDestroy.
    /// </summary>
    private const int mDestroyedBoothCountLimit = 3;
    private bool mGroupIsDefeated;

    public int UniqueId;
    public AliensInvasionGameEvent AlienSpecialization { get; private set; }
    public ConventionNotificationInfo Notification;
    public List<EnemyGroupMember> MemberList = new List<EnemyGroupMember>();
    public List<Superfan> AssignedSuperfanList;
    public event Action LeavingConvention;
    internal Vector3 LeaderPosition;
    public BoothController TargetBooth { get; private set; }
    internal EnemyController Leader;
    public float HypeDecreasePerBoothDestroyed;

    public bool GroupIsDefeated
    {
        get
        {
            return mGroupIsDefeated;
        }
        // Every assignment runs LeaveConvention, so the flag is stored first because that call
        // reads it.
        private set
        {
            mGroupIsDefeated = value;
            LeaveConvention();
        }
    }

    public bool RampagePaused { get; private set; }
    public int RemainingBoothsToDestroy { get; private set; }
    /// <summary>
    /// Assigned only by SetDestroyedBoothFromSave, which must run before SetBoothTarget or
    /// LeaveConvention use the list.
    /// </summary>
    public List<int> AttackedBoothUniqueIdList { get; private set; }
    public int DestroyBoothLimit
    {
        get
        {
            return (mDestroyedBoothCountLimit);
        }
    }

    public void SetSpecialization(AliensInvasionGameEvent specialization)
    {
        AlienSpecialization = specialization;
    }

    private void Awake()
    {
        // A combat ending in Victory defeats this group if it was the group fought.
        CombatModule.Instance.CombatEnded += OnCombatEnded;
    }

    private void OnDestroy()
    {
        if(CombatModule.IsInstantiated)
        {
            CombatModule.Instance.CombatEnded -= OnCombatEnded;
        }
    }

    /// <summary>
    /// Only the leader's defeat defeats the group; calls for other members are ignored.
    /// </summary>
    public void SetDefeated(GroupMember aMember)
    {
        if(aMember.IsLeader)
        {
            GroupIsDefeated = true;
        }
    }

    #region GROUPOVERRIDE

    public override void AddMember(GroupMember aMember)
    {
        // The first member becomes leader and sets the starting LeaderPosition.
        if(MemberList.Count <= 0)
        {
            aMember.IsLeader = true;
            LeaderPosition = aMember.transform.position;
            Leader = aMember.GetComponent<EnemyController>();
        }

        aMember.transform.SetParent(transform, false);
        aMember.Group = this;
        MemberList.Add(aMember as EnemyGroupMember);
    }

    /// <summary>
    /// Removing the last member destroys the group; removing the leader otherwise promotes the
    /// first remaining member and retargets the notification to it.
    /// </summary>
    public void RemoveMember(GroupMember aMember, bool aIsDestroyed)
    {
        EnemyGroupMember member = (EnemyGroupMember)aMember;
        bool hasLeaderLeft = member.IsLeader;
        MemberList.Remove(member);

        if(aIsDestroyed)
        {
            Destroy(member.gameObject);
        }

        if(MemberList.Count <= 0)
        {
            Destroy(gameObject);
        }
        else if(hasLeaderLeft)
        {
            EnemyGroupMember enemyMember = MemberList[0];
            enemyMember.IsLeader = true;
            Leader = enemyMember.GetComponent<EnemyController>();
            LeaderPosition = enemyMember.transform.position;
            Notification.NotificationTarget = enemyMember.gameObject;
        }
    }

    /// <summary>
    /// Unlike the two-argument overload, this neither destroys the member nor promotes a new
    /// leader.
    /// </summary>
    public override void RemoveMember(GroupMember aMember)
    {
        MemberList.Remove((EnemyGroupMember) aMember);

        if (MemberList.Count <= 0)
        {
            Destroy(gameObject);
        }
    }
    
    public void DestroyMembers()
    {
        MemberList.ForEach(member => Destroy(member.gameObject));
        // This method does not itself destroy the group object, unlike removing the last member
        // through RemoveMember.
        MemberList.Clear();
    }

    public override void UpdateLeaderPosition(Vector3 position)
    {
        LeaderPosition = position;
        GiveMembersDestination(position);
    }

    public override void GiveMembersDestination(Vector3 position)
    {
        MemberList.ForEach(member => member.GetGroupDestination(position));
    }

    public void UpdateTargetToAttack(BoothController booth)
    {
        MemberList.ForEach(member => member.GetTargetToAttack(booth));
    }

    #endregion

    public void PauseRampage()
    {
        RampagePaused = true;
    }

    public void ResumeRampage()
    {
        RampagePaused = false;
    }

    /// <summary>
    /// Calls from non-leaders are ignored. A null target still clears TargetBooth but blocks
    /// nothing and records no id.
    /// </summary>
    public void SetBoothTarget(GroupMember member, BoothController aNewTargetBooth)
    {
        if(!member.IsLeader)
        {
            return;
        }

        TargetBooth = aNewTargetBooth;


        if (! TargetBooth)
            return;
        
        TargetBooth.FloorObject.BoothController.Properties.ClickDetectorsList.ForEach(detector => detector.BlockInputDetection());

        // The id is added even if already present, so one booth can appear more than once.
        AttackedBoothUniqueIdList.Add(TargetBooth.FloorObject.UniqueId);
    }

    public void DestroyBooth()
    {
        // Example: from 3 remaining, one destruction leaves 2; the value is not clamped at zero.
        RemainingBoothsToDestroy--;
        ConventionModule.Instance.AffectHype(HypeDecreasePerBoothDestroyed);
        TargetBooth = null;
    }

    public void SetDestroyedBoothFromSave(int aValue, List<int> aAttackedBoothUniqueIdList)
    {
        RemainingBoothsToDestroy = aValue;
        AttackedBoothUniqueIdList = aAttackedBoothUniqueIdList;

        // Each saved id must match a booth in ConventionComponent.Instance.Booths; its click
        // detectors are blocked again as when first targeted.
        AttackedBoothUniqueIdList.ForEach(uniqueId => ConventionComponent.Instance.Booths.Find(booth => booth.FloorObject.UniqueId == uniqueId).FloorObject.BoothController.Properties.ClickDetectorsList.ForEach(detector => detector.BlockInputDetection()));
    }

    public void LeaveConvention()
    {
        TargetBooth = null;
        AttackedBoothUniqueIdList.ForEach(uniqueId => ConventionComponent.Instance.Booths.Find(booth => booth.FloorObject.UniqueId == uniqueId).FloorObject.BoothController.Properties.ClickDetectorsList.ForEach(detector => detector.UnblockInputDetection()));
        // A defeated group raises LeavingConvention at once. Otherwise each member stops its
        // behaviour and movement and plays SpawnOut, and only the leader's animation callback
        // raises the event.
        if(GroupIsDefeated)
        {
            RaiseLeavingConvention();
            return;
        }

        MemberList.ForEach(member =>
        {
            var enemyController = member.GetComponent<EnemyController>();
            enemyController.StateMachine.StopBehaviour();
            enemyController.ConventionMover.StayOnPlace();
            
            if(enemyController == Leader)
            {
                enemyController.AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, RaiseLeavingConvention);
            }
            else
            {
                enemyController.AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, null);
            }
        });
    }

    private void RaiseLeavingConvention()
    {
        if(LeavingConvention != null)
        {
            LeavingConvention();
        }
    }

    public void OnCombatEnded(CombatOutcome outcome)
    {
        // Only a group not yet defeated is defeated, and only if fought: its leader among the combat's
        // enemies, or any group in a scripted combat (the tutorial's), which names no enemy.
        CombatParameters parameters = CombatModule.Instance.CurrentCombat.CombatParameters;
        if(outcome.OutcomeType == ECombatOutcomeType.Victory && !mGroupIsDefeated
            && (parameters.ScriptedCombatData != null || parameters.EnemyTeamMemberList.Contains(Leader)))
        {
            GroupIsDefeated = true;
        }
    }
}
