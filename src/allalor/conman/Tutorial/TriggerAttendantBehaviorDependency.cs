/*
 * Forces the tutorial's target attendant into hunger or critical bladder. If no target exists at
 * Init, each Verify call retries until one appears, so the effect fires once and then the step
 * reports satisfied. The None behavior satisfies the step with no effect.
 */
using BelmeZa;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class TriggerAttendantBehaviorDependency : TutorialDependency
    {
        public enum ETutorialAttendantBehavior
        {
            None,
            Hungry,
            Bathroom
        }

        public ETutorialAttendantBehavior BehaviorToTrigger;

        public float WaitToFindAttendantTime = 0.5f;

        protected override void Initialize()
        {
            mIsSatisfied = false;
            if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant)
            {
                TriggerAttendantBehavior();
                mIsSatisfied = true;
            }
        }

        public override bool Verify()
        {
            // Verify doubles as a poll here: the first call that finds a target triggers the
            // behavior, and later calls return true without repeating it.
            if (!mIsSatisfied && MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant)
            {
                TriggerAttendantBehavior();
                mIsSatisfied = true;
            }
            return mIsSatisfied;
        }

        public override void Cease()
        {
        }

        void TriggerAttendantBehavior()
        {
            // None matches no case and triggers nothing, yet the flag below is still set.
            switch (BehaviorToTrigger)
            {
                case ETutorialAttendantBehavior.Hungry:
                    MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.BodyMonitor.ForceHungry();
                    break;
                case ETutorialAttendantBehavior.Bathroom:
                    MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.BodyMonitor.ForceBladderCritical();
                    break;
            }
            mIsSatisfied = true;
        }
    }
}
