/*
 * Plays an alert sound, then, in a coroutine hosted by ApplicationManager, loads the enemy prefab
 * and spawns one enemy at the Wray booth. The enemy joins a new EnemyGroup aimed at that booth.
 * Music switches to battle and the camera is pinned on the enemy. The enemy gets a
 * TutorialClickable tagged "alienInvasion", and tapping it opens the superfan selection popup. The
 * step is satisfied 8.5 seconds after the enemy's booth damage is set, and Cease gives camera
 * control back to the camera target component.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.conman.enemy.type;
using System.Collections;
using System.Collections.Generic;

namespace Allalor.ConMan.Tutorial
{
    public class SpawnAlienDependency : TutorialDependency
    {
        public EEnemy EnemyToSpawn;

        protected override void Initialize()
        {
            ConManAudioManager.Instance.PlaySFX("sfx_ui_alienInvasionAlert");
            // A ScriptableObject is not a MonoBehaviour and cannot run coroutines itself, so the
            // singleton hosts it.
            MonoSingleton<ApplicationManager>.Instance.StartCoroutine(SpawnAliensCoroutine());
        }

        private IEnumerator SpawnAliensCoroutine()
        {
            RData rdataPrefab = MonoSingleton<ResourceModule>.Instance.Enemy.GetConventionEnemyRData();
            // The prefab must finish loading before SpawnEnemy reads rdataPrefab.target.
            yield return rdataPrefab.Load();
            GameObject alienGroupGameObject = new GameObject("TutorialEnemyGroup");
            // Passing false keeps the new group's local transform values rather than preserving
            // its world position under the alien container.
            alienGroupGameObject.transform.SetParent(CrowdComponent.Instance.AlienContainer.transform, false);
            EnemyController enemyController = this.SpawnEnemy(rdataPrefab, EnemyToSpawn);
            TutorialClickable clickabkle = enemyController.gameObject.AddComponent<TutorialClickable>();
            clickabkle.Identifier = "alienInvasion";
            GroupMember groupMember = enemyController.GetComponent<GroupMember>();
            EnemyGroup enemyGroup = alienGroupGameObject.AddComponent<EnemyGroup>();
            enemyGroup.AddMember(groupMember);
            enemyGroup.SetDestroyedBoothFromSave(1, new List<int>());
            // The group's booth target is the convention booth whose template reference id equals
            // BoothController.WrayBoothReferenceId.
            enemyGroup.SetBoothTarget(groupMember, ConventionComponent.Instance.Booths.Find(x => x.Template.referenceId == BoothController.WrayBoothReferenceId));
            ConManAudioManager.Instance.UpdateConventionMusic(EMusic.battle_full);
            // The camera zooms to its minimum distance, and its target component is disabled so
            // the manual position set two lines below is not overridden.
            CameraUtil.CameraTarget.m_SimpleCamera.SetDistance(CameraUtil.CameraTarget.m_SimpleCamera.MinDistance);
            CameraUtil.CameraTarget.enabled = false;
            // Places the camera 3 units along x and 5 along z from the enemy.
            CameraUtil.CameraTarget.transform.position = enemyController.transform.position + new Vector3(3, 0, 5);
            yield return null;
            yield return null;
            // The configured booth damage is applied only after the two frames yielded above.
            enemyController.DamageToBooths = MonoSingleton<TutorialModule>.Instance.Configuration.alienDamageToBooths;
            // Once this 8.5-second wait ends, the tutorial may move on.
            yield return new WaitForSeconds(8.5f);
            mIsSatisfied = true;
        }

        /// <summary>
        /// Instantiates the loaded prefab at the Wray booth's position with no rotation; the prefab
        /// must carry EnemyController and BoothAttraction components, since both are read without
        /// null checks.
        /// </summary>
        private EnemyController SpawnEnemy(RData aPrefabRData, EEnemy aEnemyData)
        {
            WrayBoothController boothController = MonoSingleton<ConventionEditorModule>.Instance.WrayBooth;
            Vector3 bienvenuePosition = boothController.transform.position;
            GameObject go = (GameObject)GameObject.Instantiate(aPrefabRData.target, bienvenuePosition, Quaternion.identity);
            Enemy EnemyTemplate = MonoSingleton<ResourceModule>.Instance.Enemy.GetEnemyTemplate(aEnemyData);
            EnemyController enemy = go.GetComponent<EnemyController>();
            enemy.ReferenceIdentifier = aEnemyData;
            enemy.ReferenceString = EnemyTemplate.referenceString;
            // Tapping the enemy routes its group to the superfan selection popup.
            enemy.Tapped += ShowCombatAssignmentPopup;
            BoothAttraction attraction = go.GetComponent<BoothAttraction>();
            attraction.Initialize();
            return enemy;
        }

        private static void ShowCombatAssignmentPopup(EnemyGroup aEnemyGroup)
        {
            SuperfanUtil.LaunchSuperfanSelectionPopup(aEnemyGroup);
        }

        /// <summary>
        /// Restores the camera following that the coroutine turned off; the spawned enemy is left
        /// in place.
        /// </summary>
        public override void Cease()
        {
            CameraUtil.CameraTarget.enabled = true;
        }
    }    
}
