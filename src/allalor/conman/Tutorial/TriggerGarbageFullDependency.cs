/*
 * Publishes a garbage bin as TargetTrash, then fills it to LitterCapacity and copies
 * PreventCrittersFromSpawning onto it. The bin lookup runs once in Initialize and then every 0.5
 * seconds in a coroutine hosted by TutorialModule until TargetTrash is set. The step is satisfied
 * once the bin is filled.
 */
using BelmeZa;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class TriggerGarbageFullDependency : TutorialDependency
    {
        public bool PreventCrittersFromSpawning;
        private WaitForSeconds WaitToFindGarbageBin;
        private Coroutine FindTargetGarbageBinCoroutine;

        protected override void Initialize()
        {
            WaitToFindGarbageBin = new WaitForSeconds(0.5f);
            // Because StartCoroutine runs a coroutine until its first yield, a bin found here lets
            // the coroutine fill it and finish inside the StartCoroutine call.
            GetTargetGarbageBin();
            FindTargetGarbageBinCoroutine = MonoSingleton<TutorialModule>.Instance.StartCoroutine(FindTargetGarbageBin());
        }

        public override void Cease()
        {
            if (FindTargetGarbageBinCoroutine != null)
            {
                MonoSingleton<TutorialModule>.Instance.StopCoroutine(FindTargetGarbageBinCoroutine);
                FindTargetGarbageBinCoroutine = null;
            }
        }

        private System.Collections.IEnumerator FindTargetGarbageBin()
        {
            // A TargetTrash left by an earlier step also ends the search at once, and that bin is
            // the one filled.
            while (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTrash == null)
            {
                GetTargetGarbageBin();
                yield return WaitToFindGarbageBin;
            }
            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTrash.PreventCritterFromSpawningNextFull = PreventCrittersFromSpawning;
            // Setting the quantity equal to the bin's capacity fills it completely.
            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTrash.SetLitterQuantity(MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTrash.LitterCapacity);
            mIsSatisfied = true;
            FindTargetGarbageBinCoroutine = null;
        }

        /// <summary>
        /// Each matching floor object overwrites TargetTrash, so the last garbage bin in the list
        /// wins; with none, the value is left unchanged.
        /// </summary>
        private void GetTargetGarbageBin()
        {
            int count = MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList[i].BoothController.BoothType == EBoothType.GarbageBin)
                {
                    MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTrash = MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList[i].BoothController.gameObject.GetComponent<GarbageBin>();
                }
            }
        }
    }
}
