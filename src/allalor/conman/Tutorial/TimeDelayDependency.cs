/*
 * Satisfies the step TimeDelay seconds after Init, using a coroutine hosted by TutorialModule.
 */
using System.Collections;
using UnityEngine;
using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
    [System.Serializable]
    public class TimeDelayDependency : TutorialDependency
    {
        public static float MAX_DELAY_TIME = 100; // Maximum time waits
        public float TimeDelay;
        
        public override void Cease()
        {
        }

        protected override void Initialize()
        {
            MonoSingleton<TutorialModule>.Instance.StartCoroutine(TimerCoroutine());
            base.Initialize();
        }

        IEnumerator TimerCoroutine()
        {
            // WaitForSeconds counts scaled game time, so a time scale of 0 holds the step.
            yield return new WaitForSeconds(TimeDelay);
            mIsSatisfied = true;
        }
    }
}
