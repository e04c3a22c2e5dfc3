/*
 * Waits for TutorialModule to raise a tutorial event named EventName, optionally pausing the
 * convention until it arrives.
 */
using UnityEngine;
using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
    public class TutorialEventDepenency : TutorialDependency
    {
        public string EventName;
        public bool IsConventionPause;

        protected override void Initialize()
        {
            MonoSingleton<TutorialModule>.Instance.TutorialEventRaised += OnTutorialEventRaised;
            if (IsConventionPause)
            {
                MonoSingleton<ConventionModule>.Instance.PauseConvention();
            }
        }

        private void OnTutorialEventRaised(string aEventName)
        {
            // Ordinal, case-sensitive string comparison; events with other names leave the
            // subscription in place.
            if (EventName == aEventName)
            {
                // Unsubscribes at once so a repeated raise of the same event cannot resume the
                // convention twice.
                MonoSingleton<TutorialModule>.Instance.TutorialEventRaised -= OnTutorialEventRaised;
                if (IsConventionPause)
                {
                    MonoSingleton<ConventionModule>.Instance.ResumeConvention();
                }
                mIsSatisfied = true;
            }
        }

        /// <summary>
        /// Cease unsubscribes and resumes a convention that this step paused and has not yet resumed.
        /// </summary>
        public override void Cease()
        {
            MonoSingleton<TutorialModule>.Instance.TutorialEventRaised -= OnTutorialEventRaised;
            if (IsConventionPause && !mIsSatisfied)
            {
                MonoSingleton<ConventionModule>.Instance.ResumeConvention();
            }
        }
    }
}
