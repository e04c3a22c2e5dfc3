/*
 * Runs a critter outbreak that starts at a garbage bin. StartGameEvent keeps any applied save data
 * or rolls new data, creates a CritterGroup under the crowd's critter container, starts a
 * coroutine that spawns the critters once their resource has loaded, and posts a banner
 * notification. Each critter reports its death and the end of its death animation through events.
 * Deaths are counted and record whether any critter died without being squashed, and each finished
 * animation returns that critter to the pool. When the last member leaves the group, the group
 * fires its exterminated event and the game event completes.
 */
using BelmeZa;
using UnityEngine;
using com.garrarel.conman.gameevent.specialization;
using allalor.localization.driver.messaging;

/// <summary>
/// T is the specialization type. It must be CrittersGameEvent or derive from it, and Specialization
/// supplies the critter count range, type, skin, speed, startle percentage and duration.
/// </summary>
public class CrittersGameEvent<T> : AbstractGameEvent<T>, ICrittersGameEvent where T : CrittersGameEvent {
    // METHODS

    public int OriginGarbageBinUniqueId { get; set; }
    public Transform OriginGarbageBinTransform { get; set; }
    /// <summary>
    /// Set in OnCritterDied for any critter whose death was not a squash, and never set back to
    /// false here.
    /// </summary>
    public bool AnyCritterDiedOfOldAge { get; private set; }

    // HELPER METHODS
    // Destroy
    protected override void Destroy() {
        // Runs from the last index to the first so that removing a member does not shift entries
        // still to be visited.
        for (var i = mCritterGroup.MemberList.Count - 1; 0 <= i; --i) {
            var member = mCritterGroup.MemberList[i];

            // Null entries are skipped because there is no controller to unsubscribe from.
            if (null == member) {
                continue;
            }

            var critter = member.GetComponent<CritterController>();
            critter.CritterDied -= OnCritterDied;
            critter.DeathAnimationComplete -= DeathAnimationComplete;
            mCritterGroup.RemoveMember(member);
        }
    }

    // StartGameEvent
    protected override void StartGameEvent() {
        // Save data must exist before CreateCritterGroup, which copies the group and garbage bin
        // ids out of it.
        CreateSaveDataIfUndefined();
        CreateCritterGroup();
        StartCoroutine(SpawnCritters());
        var notification = new ConventionNotificationInfo(OnNotificationClicked, false);
        var bannerId = new LocalizationId {
            sectionName = ELocalizationSection.Banner,
            stringGuid = EBannerStringId.Banner_Critters
        };
        notification.SetNotificationBanner(bannerId, 3f);
        ConventionNotificationManager.Instance.AddNotification(notification, false);
    }
    private void OnNotificationClicked () {
        // With critters alive, the camera follows the first member. Once none remain, it travels
        // to the booth whose id is the origin garbage bin.
        if (0 < mCritterGroup.MemberList.Count) {
            CameraUtil.StartFollowing(mCritterGroup.MemberList[0]);
        } else {
            CameraUtil.TravelToPosition(ConventionComponent.Instance.GetBoothByUniqueId(mCritterGroup.OriginGarbageBinId));
        }
    }

    // ToSaveData
    public override GameEventData ToSaveData() {
      return null;
    }

    // ApplySaveData
    protected override void ApplySaveData(GameEventData aSaveStateData) {
        // The cast throws if the data is of another type. Storing it here makes
        // CreateSaveDataIfUndefined keep it instead of rolling new values.
        mGameEventSaveData = (CritterGameEventData) aSaveStateData;
    }

    // CreateSaveDataIfUndefined
    private void CreateSaveDataIfUndefined() {
        if (null != mGameEventSaveData) {
            return;
        }

        // Unity's integer Random.Range excludes its maximum, so a minimum of 3 and a maximum of 6
        // gives 3, 4 or 5 critters. The result is stored as a byte.
        mGameEventSaveData = new CritterGameEventData {
            ReferenceIdentifier = (byte) GameEventId,
            CritterGroupUniqueId = SaveUtil.GetUniqueId(),
            OriginGarbageBinUniqueId = OriginGarbageBinUniqueId,
            RemaingCritters = (byte) Random.Range(Specialization.minimumCrittersCount, Specialization.maximumCrittersCount)
        };
    }

    // CreateCritterGroup
    private void CreateCritterGroup() {
        var containerGameObject = new GameObject(CritterGroupName);
        containerGameObject.transform.SetParent(CrowdComponent.Instance.CrittersContainer.transform, false);
        mCritterGroup = containerGameObject.AddComponent<CritterGroup>();
        mCritterGroup.UniqueId = mGameEventSaveData.CritterGroupUniqueId;
        mCritterGroup.OriginGarbageBinId = mGameEventSaveData.OriginGarbageBinUniqueId;
    }

    // SpawnCritters
    private System.Collections.IEnumerator SpawnCritters () {
        // Spawning waits until the critter movie clip resource has finished loading.
        yield return BelmeZa.MonoSingleton<ResourceModule>.Instance.Critter.GetMovieClipResource().Load();

        // Create critters
        mRemainingCritters = mGameEventSaveData.RemaingCritters;
        for (byte i = 0; i < mRemainingCritters; ++i) {
            var instance = CreateCritterGameObject();
            instance.transform.SetParent(mCritterGroup.transform, false);
            mCritterGroup.AddMember(instance.GetComponent<GroupMember>());

            var critterController = instance.GetComponent<CritterController>();
            critterController.SetCritterParameters(
                (ECritterType) Specialization.crittersType,
                Specialization.crittersSkin,
                Specialization.crittersSpeed,
                Specialization.startlePercentage,
                Specialization.crittersDuration
            );
            // Both handlers are removed again in Destroy, or by the handlers themselves after they
            // fire once.
            critterController.CritterDied += OnCritterDied;
            critterController.DeathAnimationComplete += DeathAnimationComplete;
        }
    }

    // CreateCritterGameObject
    private GameObject CreateCritterGameObject() {
        // Every critter is taken from the pool at the origin bin's current position, so
        // OriginGarbageBinTransform must be set before spawning.
        var prefabRData = BelmeZa.MonoSingleton<ResourceModule>.Instance.Critter.GetCritterPrefab();

        // instantiate final object at the garbage bin position
        var gameObject = PoolManager.Instance.CritterPool.GetInstance(prefabRData, OriginGarbageBinTransform.position,
            Quaternion.identity);
        gameObject.SetActive(true);

        return gameObject;
    }

    // OnCritterDied
    private void OnCritterDied(CritterController aCritter) {
        // Unsubscribing first means a repeated CritterDied from the same critter is not counted
        // twice.
        aCritter.CritterDied -= OnCritterDied;
        --mRemainingCritters;
        if (!aCritter.IsSquashed) {
            AnyCritterDiedOfOldAge = true;
        }
    }

    // OnCritterDeathAnimationComplete
    private void DeathAnimationComplete(CritterController aCritter)
    {
        // Removal from the group comes before the empty check below, so the last critter's own
        // animation is what empties the group.
        aCritter.DeathAnimationComplete -= DeathAnimationComplete;
        aCritter.GroupMember.Group.RemoveMember(aCritter.GroupMember);
        PoolManager.Instance.CritterPool.ReleaseInstance(aCritter.gameObject);
        var group = (CritterGroup) aCritter.GroupMember.Group;
        // A critter that has died but is still animating stays in the group, so the event
        // completes only after every death animation has finished.
        if (group.MemberList.Count == 0)
        {
            group.TriggerCritterGroupExterminatedEvent();
            RaiseCompleted();
        }
    }

    // PRIVATE
    private const string CritterGroupName = "CritterGroup";

    private CritterGameEventData mGameEventSaveData;

    private CritterGroup mCritterGroup;
    private byte mRemainingCritters;
}
