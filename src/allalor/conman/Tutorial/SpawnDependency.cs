/*
 * Spawns tutorial actors by type: fans and attendants directly through CrowdComponent, and
 * troublemakers by launching GameEvent2 from a coroutine hosted by ApplicationManager. When
 * TargetSpawnedElements is set, the spawned actor is stored in ScriptedTutorialAsset as
 * TargetAttendant or TargetTroubleMaker so later steps can point at it. Fan and Attendant spawns
 * satisfy the step inside Initialize. Troublemaker spawns satisfy it at the end of the coroutine.
 * GetFullestTargetBin separately chooses a garbage bin for TargetTrash.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class SpawnDependency : TutorialDependency
    {
        public enum ETutorialSpawnType
        {
            Critters,
            Troublemaker,
            Fan,
            Attendant
        }

        public ETutorialSpawnType TypeToSpawn;
        /// <summary>
        /// With 0, the Fan and Attendant loops spawn nothing yet still mark the step satisfied, and
        /// the troublemaker coroutine finishes at once.
        /// </summary>
        public int QuantityToSpawn = 1;
        /// <summary>
        /// Read only by the Fan case.
        /// </summary>
        public EBoothTheme FanBoothTheme = EBoothTheme.None;
       
        public bool TargetSpawnedElements;

        private Coroutine FindTargetGarbageBinCoroutine;

        protected override void Initialize()
        {
            switch (TypeToSpawn)
            {
                // Spawns nothing and does not set mIsSatisfied, which Init left false.
                case ETutorialSpawnType.Critters:
                    break;
                case ETutorialSpawnType.Fan:
                    for (int i = 0; i < QuantityToSpawn; ++i)
                    {
                        AttendantController tutorialAttendant = CrowdComponent.Instance.SpawnFan(FanBoothTheme);
                        if (TargetSpawnedElements )
                        {
                            // Overwritten on each iteration, so with QuantityToSpawn 3 the third
                            // fan becomes the target.
                            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant = tutorialAttendant;
                        }
                    }
                    mIsSatisfied = true;
                    break;
                case ETutorialSpawnType.Attendant:
                    for (int i = 0; i < QuantityToSpawn; ++i)
                    {
                        AttendantController tutorialAttendant = CrowdComponent.Instance.SpawnAttendant();
                        if (TargetSpawnedElements)
                        {
                            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant = tutorialAttendant;
                        }
                    }
                    mIsSatisfied = true;
                    break;
                case ETutorialSpawnType.Troublemaker:
                    MonoSingleton<ApplicationManager>.Instance.StartCoroutine(SpawnTroublemaker());
                    break;
            }
        }

        IEnumerator SpawnTroublemaker()
        {
            // Without TargetSpawnedElements, nothing yields, so every event is launched in the
            // same frame.
            for (int i = 0; i < QuantityToSpawn; ++i)
            {
                GameEvent2 troubleMakerEvent = (GameEvent2)MonoSingleton<GameEventModule>.Instance.LaunchGameEvent(EGameEvent.GameEvent2);
                if (TargetSpawnedElements)
                {
                    // wait until trouble maker component's init
                    while (troubleMakerEvent.TroubleMaker == null)
                    {
                        yield return null;
                    }

                    // wait until trouble maker load its model
                    while (troubleMakerEvent.TroubleMaker.AnimationSystem.RunTimeMovieClip == null)
                    {
                        yield return null;
                    }
                    // wait 1 frame to make sure the components are loaded
                    yield return null;
                    // As with fans, the last troublemaker spawned stays the target.
                    MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTroubleMaker = troubleMakerEvent.TroubleMaker;
                }
            }
            mIsSatisfied = true;
        }

        public override void Cease()
        {
            if (FindTargetGarbageBinCoroutine != null)
            {
                MonoSingleton<TutorialModule>.Instance.StopCoroutine(FindTargetGarbageBinCoroutine);
                FindTargetGarbageBinCoroutine = null;
            }
        }

        /// <summary>
        /// Collects a GarbageBin from every floor object whose booth type is GarbageBin, reading
        /// BoothController on each floor object without a null check.
        /// </summary>
        private void GetFullestTargetBin()
        {
            System.Collections.Generic.List<GarbageBin> garbageBins = new System.Collections.Generic.List<GarbageBin>();
            int count = MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList[i].BoothController.BoothType == EBoothType.GarbageBin)
                {
                    garbageBins.Add(MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList[i].BoothController.gameObject.GetComponent<GarbageBin>());
                }
            }
            count = garbageBins.Count;
            if (count > 0)
            {
                // Starts from the first bin; a strict greater-than below keeps the earlier bin
                // when fill ratios tie.
                GarbageBin fullestGarbageBin = garbageBins[0];

                for (int i = 0; i < count; ++i)
                {
                    // The first bin reporting IsFull wins outright and ends the scan.
                    if(garbageBins[i].IsFull)
                    {
                        fullestGarbageBin = garbageBins[i];
                        break;
                    }
                    else if (garbageBins[i].LitterQuantity / garbageBins[i].LitterCapacity > fullestGarbageBin.LitterQuantity / fullestGarbageBin.LitterCapacity)
                    {
                        fullestGarbageBin = garbageBins[i];
                    }
                }
                // With no bins in the list, TargetTrash keeps its previous value.
                MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTrash = fullestGarbageBin;
            }
        }
    }
}
