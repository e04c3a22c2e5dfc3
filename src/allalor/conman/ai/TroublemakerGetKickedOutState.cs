/*
 * Removes the troublemaker from the convention. Enter stops him, plays Idle and calls
 * GetKickedOutOfConvention. That method stops the pulsator, unsubscribes from the targeted
 * attendant, removes his notification and, when the event duration is exceeded, closes his task
 * menu. It then plays SpawnOut, whose end calls RemoveFromConvention, and reports the catch to the
 * game event.
 */
using BelmeZa;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class TroublemakerGetKickedOutState : State
    {
        private TroubleMakerController controller;
        
        protected override void Enter()
        {
            if (controller == null)
            {
                controller = (TroubleMakerController) mStateMachineGraph.Controller;
            }

            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Idle);

            GetKickedOutOfConvention();
        }
        
        public override void Execute()
        {
            
        }

        protected override void Exit()
        {
        }

        public override void Reset()
        {
            controller = null;
        }
        
        /// <summary>
        /// Enter calls this with the default false; only true makes it check and hide the task
        /// menu.
        /// </summary>
        public void GetKickedOutOfConvention(bool aGameEventDurationExceeded = false)
        {
            controller.Pulsator.StopEffect();

            if (controller.AttendantToDisturb != null)
            {
                // Detaches the controller from the attendant's leaving event so it is not called
                // after he is removed.
                controller.AttendantToDisturb.AttendantLeftConvention -= controller.OnAttendantLeftConvention;
            }
            
            if (controller.Notification != null)
            {
                MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(controller.Notification);
            }

            // Hide the task menu menu if the max duration was exceeded
            if (aGameEventDurationExceeded)
            {
                var taskMenu = MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudAssigmentTaskMenu);
                if (taskMenu)
                {
                    // Hides the menu only when its task type matches this controller's template
                    // task and it targets this troublemaker, so another troublemaker's open menu
                    // stays.
                    TaskAssigmentMenuData data = ((TaskAssigmentMenuHUDController) taskMenu).ScreenData as TaskAssigmentMenuData;
                    if (data != null && 
                        (int) data.TaskType == controller.m_TaskIdFromTemplate &&
                        data.Target as TroubleMakerController == controller)
                    {
                        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudAssigmentTaskMenu);
                    }
                }
            }

            // Stops him again here, since the method is public and can run without Enter.
            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, controller.RemoveFromConvention);
            controller.mGameEvent.TroubleMakerCaught();
            // TroubleMakerCaught is called directly on the line above and is also handed to
            // RaiseGettingKickedOut.
            controller.RaiseGettingKickedOut(controller.mGameEvent.TroubleMakerCaught);
        }
    } // end of class
} // end of namespace
