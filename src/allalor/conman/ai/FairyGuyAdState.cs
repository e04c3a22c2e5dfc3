/*
 * Lets the fairy guy wander while advertising an ad through a convention notification. Enter
 * collects any pending reward bubble, then registers a clickable notification with an alert on the
 * character and a banner. Execute counts the alert duration down in Convention time and removes
 * the notification when it runs out, and Exit removes it as well.
 */
using UnityEngine;
using BelmeZa;

namespace allalor.conman.ai
{
    public class FairyGuyAdState : VirtualWanderState
    {
        private FairyGuyController mController;
        private ConventionNotificationInfo mNotification;
        private float mNotificationFadeout;
        private TimeContext mTimeContext;

        public FairyGuyAdState() : base() {}

        public override void Execute()
        {
            // A non-positive alertDuration keeps the notification up until Exit; a null
            // notification means it was already removed.
            if (mController.Configuration.alertDuration <= 0 || mNotification == null) return;

            mNotificationFadeout -= mTimeContext.DeltaTime;
            // Example: an alertDuration of 10 removes the notification once 10 units of Convention
            // delta time have passed.
            if (mNotificationFadeout < 0.0f) RemoveNotification();
        }

        protected override void Enter()
        {
            base.Enter();

            mController = ((FairyGuyController) mStateMachineGraph.Controller);

            // A reward still waiting for collection is collected before the ad notification is
            // shown.
            if (mController.RewardSystem.IsWaitingRewardCollection)
                mController.RewardSystem.ActiveNotificationBubble.Collect();
            
            mNotification = new ConventionNotificationInfo(mController.OnClicked, true);
            mNotification.SetNotificationAlert(mController.gameObject);
            mNotification.IsFairyGuyNotification = true;
            mNotification.SetNotificationBanner(mController.Configuration.adAvailabilityBanner, 3.0f);

            MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(mNotification);

            this.mNotificationFadeout = mController.Configuration.alertDuration;
            this.mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
        }

        protected override void Exit() { RemoveNotification(); }

        private void RemoveNotification()
        {
            if (mNotification == null) return;
            // Skips the manager if it no longer exists, yet still clears the reference.
            if (MonoSingleton<ConventionNotificationManager>.IsInstantiated) MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(mNotification);
            mNotification = null;
        }
    }
}
