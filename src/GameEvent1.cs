/*
 * Runs an alien invasion game event. StartGameEvent chooses a spawn tier from the current enemy
 * spawning difficulty and completes at once if none is found. Otherwise it keeps applied save data
 * or rolls a new alien list and booth target count, creates an EnemyGroup, and spawns aliens one
 * per interval before posting an alert notification on the group's leader. The event completes
 * when the group leaves the convention, and fever mode forces that leave. Combat results feed back
 * in: a victory spawns victory loot, and a defeat writes surviving health back and drops dead
 * aliens. mEnemyControllerList, the save data's EnemyList and the group's members are kept in the
 * same order, and the code matches them by index.
 */
using UnityEngine;
using com.garrarel.conman.gameevent.specialization;
using com.garrarel.conman.gameevent.specialization.util;
using System.Collections;
using BelmeZa;

public class GameEvent1 : AbstractGameEvent<AliensInvasionGameEvent> {
    private const string EnemyGroupName = "AlienInvasionGroup";
    private const float SpawnInterval = 1f;

    private AlienInvasionData mGameEventSaveData;
    private EnemiesSpawnTier mEnemiesSpawnTier;
    /// <summary>
    /// Parallel to mGameEventSaveData.EnemyList: entry i of each describes the same alien.
    /// </summary>
    private readonly System.Collections.Generic.List<EnemyController> mEnemyControllerList = new System.Collections.Generic.List<EnemyController>(4);

    // METHODS

    // CachedPropertiesMethods

    public EnemyGroup EnemyGroup { get; private set; }

    // HELPER METHODS
    // Destroy
    protected override void Destroy() {
        // Each unsubscribe is guarded because the singletons may already be gone when the event is
        // torn down.
        if (MonoSingleton<CombatModule>.IsInstantiated) {
            MonoSingleton<CombatModule>.Instance.CombatEnded -= OnCombatEnded;
        }

        mEnemyControllerList.ForEach((enemy) => enemy.Tapped -= ShowCombatAssignmentPopup);

        if (MonoSingleton<BuffModule>.IsInstantiated) {
            MonoSingleton<BuffModule>.Instance.FeverModeController.FeverModeActivated -= OnFeverModeActivated;
        }
    }

    // StartGameEvent
    protected override void StartGameEvent() {
        // Subscribed before the tier check, so the handler is attached even if the event completes
        // right away.
        MonoSingleton<CombatModule>.Instance.CombatEnded += OnCombatEnded;
        FindEnemiesSpawnTier();
        // No tier for the difficulty means no aliens can be chosen, so the event ends without
        // creating a group.
        if (null == mEnemiesSpawnTier) {
            RaiseCompleted();
            return;
        }

        CreateSaveDataIfUndefined();
        CreateEnemyGroup();
        StartCoroutine(SpawnAliensCoroutine());
        MonoSingleton<BuffModule>.Instance.FeverModeController.FeverModeActivated += OnFeverModeActivated;
    }

    private void FindEnemiesSpawnTier() {
        int difficulty = MonoSingleton<SuperfanModule>.Instance.GetCurrentEnemySpawningDifficulty();
        MonoSingleton<CombatModule>.Instance.CombatDifficulty = difficulty;
        mEnemiesSpawnTier = GetSpawnTierFromDifficulty(difficulty);
    }

    // ToSaveData
    public override GameEventData ToSaveData() {
        // Copies live controller state into the save entry at the same index. The loop counts
        // controllers, so only aliens spawned so far are refreshed.
        int length = mEnemyControllerList.Count;
        for (int i = 0; i < length; ++i) {
            mGameEventSaveData.EnemyList[i].FromEnemyController(mEnemyControllerList[i]);
        }

        mGameEventSaveData.RemainingBoothsToDestroy = EnemyGroup.RemainingBoothsToDestroy;
        mGameEventSaveData.AttackedBoothUniqueIdList = EnemyGroup.AttackedBoothUniqueIdList;

        return mGameEventSaveData;
    }

    // ApplySaveData
    protected override void ApplySaveData(GameEventData aSaveStateData) {
        mGameEventSaveData = (AlienInvasionData) aSaveStateData;
        // Save data without a booth list gets one built from every booth that is below full
        // health.
        if (null == mGameEventSaveData.AttackedBoothUniqueIdList) {
            mGameEventSaveData.AttackedBoothUniqueIdList = ConventionComponent.Instance.Booths.CreateList (
                booth => !booth.IsAtMaxHealth,
                booth => booth.FloorObject.UniqueId
            );
        }
    }

    // CreateSaveDataIfUndefined
    private void CreateSaveDataIfUndefined() {
        if (null != mGameEventSaveData) {
            return;
        }

        // RemainingBoothsToDestroy excludes maximumTargetedBooths, because Unity's integer
        // Random.Range excludes its upper bound.
        mGameEventSaveData = new AlienInvasionData{
            ReferenceIdentifier = (byte) GameEventId,
            EnemyGroupUniqueId = SaveUtil.GetUniqueId(),
            EnemyList = new System.Collections.Generic.List<AlienData>(),
            RemainingBoothsToDestroy = Random.Range(mEnemiesSpawnTier.minimumTargetedBooths, mEnemiesSpawnTier.maximumTargetedBooths),
            AttackedBoothUniqueIdList = ConventionComponent.Instance.Booths.CreateList (
                booth => !booth.IsAtMaxHealth,
                booth => booth.FloorObject.UniqueId
            )
        };
    }

    // CreateEnemyGroup
    private void CreateEnemyGroup() {
        var containerGameObject = new GameObject(EnemyGroupName);
        containerGameObject.transform.SetParent(CrowdComponent.Instance.AlienContainer.transform, false);
        EnemyGroup = containerGameObject.AddComponent<EnemyGroup>();
        EnemyGroup.UniqueId = mGameEventSaveData.EnemyGroupUniqueId;
        // Restores both the booth countdown and the already attacked booths, so a reloaded group
        // continues where it left off.
        EnemyGroup.SetDestroyedBoothFromSave(mGameEventSaveData.RemainingBoothsToDestroy, mGameEventSaveData.AttackedBoothUniqueIdList);
        EnemyGroup.LeavingConvention += OnEnemyGroupLeavingConvention;
        EnemyGroup.HypeDecreasePerBoothDestroyed = Specialization.hypePerBoothDestroyed;
        EnemyGroup.SetSpecialization(Specialization);
    }

    // SpawnAliensCoroutine
    private IEnumerator SpawnAliensCoroutine() {
        var conventionEnemyRData = MonoSingleton<ResourceModule>.Instance.Enemy.GetConventionEnemyRData();
        yield return conventionEnemyRData.Load();

        // One suspension object is created and yielded after every spawn, giving SpawnInterval
        // seconds between aliens.
        var yieldSuspension = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, SpawnInterval);
        // An empty saved list means a fresh event, so a new list is generated and each entry is
        // added to the save data as it spawns. A restored event spawns from its saved entries.
        bool isAddingToList = mGameEventSaveData.EnemyList.Count == 0;
        var alienList = isAddingToList ? GenerateEnemyList() : mGameEventSaveData.EnemyList;
        if (alienList.Count == 0) {
            RaiseCompleted();
            yield break;
        }

        int length = alienList.Count;
        for (int i = 0; i < length; ++i) {
            var saveData = alienList[i];
            if (isAddingToList) {
 	 	        mGameEventSaveData.EnemyList.Add(saveData);
            }

            var enemyController = SpawnEnemy(conventionEnemyRData, saveData);
            mEnemyControllerList.Add(enemyController);
            var groupMember = enemyController.GetComponent<GroupMember>();

            EnemyGroup.AddMember(groupMember);
      		yield return yieldSuspension;
        }

        // Notifications come after the loop because they attach to EnemyGroup.Leader, which needs
        // members to exist.
        CreateNotifications();
    }

    private System.Collections.Generic.List<AlienData> GenerateEnemyList() {
        var list = new System.Collections.Generic.List<AlienData>();

        // The count excludes maximumEnemiesCount. Each pick is a random index into the remaining
        // pool, so non-Odran types can repeat.
        int numEnemies = Random.Range(mEnemiesSpawnTier.minimumEnemiesCount, mEnemiesSpawnTier.maximumEnemiesCount);
        var availableEnemyList = new System.Collections.Generic.List<int>(mEnemiesSpawnTier.availableEnemies);

        for (int i = 0; i < numEnemies; ++i) {
            // The pool only empties when it held nothing but Odran variants, which can cut the
            // list short of numEnemies.
            if (availableEnemyList.Count == 0) {
                break;
            }
            int enemyListIndex = Random.Range(0, availableEnemyList.Count);

            var enemy = (EEnemy)(byte)availableEnemyList[enemyListIndex];
            // Picking any Odran variant removes all three variants from the pool, so a list holds
            // at most one Odran-family alien.
            switch (enemy) {
                case EEnemy.Odran:
                case EEnemy.OdranPrime:
                case EEnemy.OdranBoothsEater:
                    RemoveOdranFromList(availableEnemyList);
                    break;
            }

            list.Add(new AlienData{
                UniqueId = SaveUtil.GetUniqueId(),
                ReferenceIdentifier = enemy,
                NormalizedHealth = 1f
            });
        }

        return list;
    }

    private static void RemoveOdranFromList (System.Collections.Generic.IList<int> aEnemyList) {
        // Walks backwards so RemoveAt does not shift entries still to be checked.
        for (int i = aEnemyList.Count - 1; i >= 0; --i) {
            var enemyType = (EEnemy)(byte)aEnemyList[i];
            switch (enemyType) {
                case EEnemy.Odran:
                case EEnemy.OdranPrime:
                case EEnemy.OdranBoothsEater:
                    aEnemyList.RemoveAt(i);
                    break;
            }
        }
    }

    private EnemiesSpawnTier GetSpawnTierFromDifficulty(int aDifficulty) {
        var spawnTierList = Specialization.spawnTierList;
        int count = spawnTierList.Count;
        // Sorts the specialization's list in place by ascending difficultyLimit.
        spawnTierList.Sort(
            (x, y) =>
            {
                return x.difficultyLimit.CompareTo(y.difficultyLimit);
            }
        );

        // Picks the first tier whose limit is at least the difficulty, or the last tier if none
        // is. With limits 10, 20 and 30, difficulty 15 matches at i = 1; ++i makes it 2, so index
        // 1 is returned. Difficulty 40 ends the loop with i = 3 and returns index 2.
        int i = 0;
        for (; i < count; ++i) {
            var spawnTier = spawnTierList[i];
            if (aDifficulty <= spawnTier.difficultyLimit) {
                ++i;
                break;
            }
        }

        return spawnTierList[i - 1];
    }

    private EnemyController SpawnEnemy(RData aPrefabRData, AlienData aEnemyData) {
        // Each alien is instantiated at its own random position within the convention.
        var spawnPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention(true);
        var instance = (GameObject) Instantiate(aPrefabRData.target, spawnPosition, Quaternion.identity);

        var enemy = MonoSingleton<ResourceModule>.Instance.Enemy.GetEnemyTemplate(aEnemyData.ReferenceIdentifier);
        var enemyController = instance.GetComponent<EnemyController>();
        enemyController.ReferenceIdentifier = aEnemyData.ReferenceIdentifier;
        enemyController.ReferenceString = enemy.referenceString;
        enemyController.Tapped += ShowCombatAssignmentPopup;
        // Health is rebuilt from the saved fraction and truncated. A maximum of 50 at 0.5 gives
        // 25, and fresh aliens use 1 for full health.
        enemyController.Health = (int)(enemyController.MaximumHealth * aEnemyData.NormalizedHealth);

        var boothAttraction = instance.GetComponent<BoothAttraction>();
        boothAttraction.Initialize();

        return enemyController;
    }

    private void CreateNotifications() {
        // Clicking the notification replays a touch-up on the leader, as if the player had tapped
        // it.
        ConventionNotificationInfo notification = new ConventionNotificationInfo(() => EnemyGroup.Leader.OnTouchUp(new allalor.conman.input.TouchInfo(0)), false);
        notification.SetNotificationAlert(EnemyGroup.Leader.gameObject);
        notification.SetNotificationBanner(GetGameEventBannerNotificationId(), 5f);
        notification.SetNotificationImageIcon("UI_icn_HUDAlert_enemySpawn");
        EnemyGroup.Notification = notification;
        notification.IsAlienNotification = true;
        notification.AlertOffset = new Vector2(0f, 3f);
        notification.AlertHeightPercentage = 0.25f;
        ConventionNotificationManager.Instance.AddNotification(notification, false);
    }

    private void OnFeverModeActivated() {
        // Handles only the first fever mode activation. The group's leave then proceeds through
        // OnEnemyGroupLeavingConvention.
        MonoSingleton<BuffModule>.Instance.FeverModeController.FeverModeActivated -= OnFeverModeActivated;
        EnemyGroup.LeaveConvention();
    }

    // MENU HANDLING
    private static void ShowCombatAssignmentPopup(EnemyGroup aEnemyGroup) {
        SuperfanUtil.LaunchSuperfanSelectionPopup(aEnemyGroup);
    }

    // GameEvent methods
    private void OnEnemyGroupLeavingConvention() {
        EnemyGroup.DestroyMembers();
        // Destroys the EnemyGroup component after its members have been destroyed, then completes
        // the event.
        Destroy(EnemyGroup);
        RaiseCompleted();
    }

    // CombatManager methods
    private void OnCombatEnded(CombatOutcome aOutcome) {
        // A combat against other aliens than this event's leaves the event as it is.
        if (!MonoSingleton<CombatModule>.Instance.CurrentCombat.CombatParameters.EnemyTeamMemberList.Contains(EnemyGroup.Leader)) {
            return;
        }

        // A victory unsubscribes and grants loot but does not complete the event here.
        if (aOutcome.OutcomeType == ECombatOutcomeType.Victory) {
            MonoSingleton<CombatModule>.Instance.CombatEnded -= OnCombatEnded;
            CompleteGameEventWithVictory();
        } else {
            ContinueGameEventWithDefeat(aOutcome);
        }
    }

    private void CompleteGameEventWithVictory() {
        SpawnCombatDoobers(Specialization.victoryLootTableList);
    }

    private void ContinueGameEventWithDefeat(CombatOutcome aCombatOutcome) {
        var enemyMemberList = EnemyGroup.MemberList;

        int enemyCount = enemyMemberList.Count;
        // Goes from the end so RemoveAt keeps lower indices valid. It relies on EnemyOutcomeList,
        // the group's members, mEnemyControllerList and the saved EnemyList all sharing one order.
        for (int i = enemyCount - 1; i > -1; --i) {
            var enemyMember = enemyMemberList[i];
            int enemyHealthAfterCombat = aCombatOutcome.EnemyOutcomeList[i].Health;
            // Aliens at zero health or below leave every list. Survivors are freed from combat and
            // keep their reduced health for saving.
            if (enemyHealthAfterCombat <= 0) {
                EnemyGroup.RemoveMember(enemyMember, true);

                mEnemyControllerList[i].Tapped -= ShowCombatAssignmentPopup;
                mEnemyControllerList.RemoveAt(i);
                mGameEventSaveData.EnemyList.RemoveAt(i);
            } else {
                var enemyController = enemyMember.GetComponent<EnemyController>();
                enemyController.IsEngagedInCombat = false;
                enemyController.Health = enemyHealthAfterCombat;
            }
        }

        SpawnCombatDoobers(Specialization.defeatLootTableList);
    }

    public static void SpawnCombatDoobers(System.Collections.Generic.IList<int> aLootTableList) {
        var mRewardList = new System.Collections.Generic.List<DooberCreationData>();

        // Each table that is found adds one reward drawn by probability. Unknown table ids are
        // skipped, and all rewards drop at the camera target.
        int count = aLootTableList.Count;
        for (int i = 0; i < count; ++i) {
            var lootTable = MonoSingleton<RewardModule>.Instance.GetLootTableById(aLootTableList[i]);
            if (null == lootTable) {
                continue;
            }

            var rewardData = RewardUtil.GetRewardFromProbabilityList(lootTable.rewardList);
            mRewardList.Add(DooberCreationDataUtil.FromRewardData(rewardData));
        }

        MonoSingleton<DooberModule>.Instance.SpawnDoober(CameraUtil.CameraTarget.transform.position, mRewardList);
    }
}
