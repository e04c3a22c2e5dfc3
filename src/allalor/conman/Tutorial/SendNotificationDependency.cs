/*
 * Builds a convention notification for a tutorial step, optionally pointing an alert at one scene
 * object and showing a localized banner, then hands it to ConventionNotificationManager.
 * Initialize picks the alert target according to TargetType, from the scripted tutorial asset, the
 * convention editor module or the crowd; a missing target means no alert is set. The step is
 * satisfied when the notification info invokes NotificationCallback, or at once when neither an
 * alert nor a banner applies. Cease removes the notification from the manager.
 */
using allalor.localization.driver.messaging;
using BelmeZa;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class SendNotificationDependency : TutorialDependency
    {
        /// <summary>
        /// Chooses where the alert points; NoAlert skips the target lookup entirely, and each other
        /// member reads one object reference from a singleton.
        /// </summary>
        public enum ESND_TargetType
        {
            NoAlert = 0,
            TargetAttendant,
            TargetStaff,
            Wray,
            Karen,
            Jerry,
            TargetTroublemaker
        }

        public ESND_TargetType TargetType;
        public bool ShowBanner;
        /// <summary>
        /// This field and the next two build the banner's LocalizationId and display time, and are
        /// read only when ShowBanner is true.
        /// </summary>
        public string LocalizationIDSectionName = ELocalizationSection.Default;
        public string LocalizationIDStringGuID = EUiStringId.General_Button_Okay;
        public float BannerShowTime = 0f;

        /// <summary>
        /// Recreated on every Initialize, so Cease always removes the most recently queued
        /// instance.
        /// </summary>
        ConventionNotificationInfo ConventionNotification;


        protected override void Initialize()
        {
            // NotificationCallback is handed to the info here; it is what later marks the step
            // satisfied.
            ConventionNotification = new ConventionNotificationInfo(NotificationCallback, true);
            if (TargetType != ESND_TargetType.NoAlert)
            {
                GameObject alertTarget = null;
                switch (TargetType)
                {
                    case ESND_TargetType.TargetAttendant:
                        // Each case checks that the reference exists, using Unity's object truth
                        // test, before reading gameObject; a missing reference leaves alertTarget
                        // null.
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant)
                        {
                            alertTarget = MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.gameObject;
                        }
                        break;
                    case ESND_TargetType.TargetStaff:
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff)
                        {
                            alertTarget = MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.gameObject;
                        }
                        break;
                    case ESND_TargetType.TargetTroublemaker:
                        if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTroubleMaker)
                        {
                            alertTarget = MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTroubleMaker.gameObject;
                        }
                        break;
                    case ESND_TargetType.Wray:
                        if (MonoSingleton<ConventionEditorModule>.Instance.WrayBooth)
                        {
                            alertTarget = MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.gameObject;
                        }
                        break;
                    case ESND_TargetType.Jerry:
                        if (CrowdComponent.Instance.Jerry)
                        {
                            alertTarget = CrowdComponent.Instance.Jerry.gameObject;
                        }
                        break;
                    case ESND_TargetType.Karen:
                        if (CrowdComponent.Instance.Karen)
                        {
                            alertTarget = CrowdComponent.Instance.Karen.gameObject;
                        }
                        break;
                }
                // With a null target, for example TargetStaff not yet set by an earlier step, no
                // alert is attached and the step relies on the banner alone.
                if (alertTarget != null)
                {
                    ConventionNotification.SetNotificationAlert(alertTarget);
                }
            }
            if (ShowBanner)
            {

                ConventionNotification.SetNotificationBanner(new LocalizationId() { sectionName = LocalizationIDSectionName, stringGuid = LocalizationIDStringGuID }, BannerShowTime);
            }

            // ShowAlert is read back from the info, so a NoAlert target with ShowBanner false
            // queues nothing and the step completes inside Initialize.
            if (ConventionNotification.ShowAlert || ShowBanner)
            {
                MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(ConventionNotification, true);
            }
            else
            {
                mIsSatisfied = true;
            }
        }

        public override void Cease()
        {
            MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(ConventionNotification);
        }

        /// <summary>
        /// Runs when the notification info invokes it, ending the step.
        /// </summary>
        private void NotificationCallback()
        {
            mIsSatisfied = true;
        }
    }
}
