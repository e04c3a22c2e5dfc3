/*
 * Plays out an attendant's reaction to being bothered by a troublemaker. The attendant stands
 * still with idle avoidance priority and plays an impatient animation. When it ends, the attendant
 * leaves at once if the troublemaker is arrested; otherwise it tweets about the troublemaker's
 * event and leaves after the tweet animation.
 */
namespace allalor.conman.ai
{
    using BelmeZa;
    using GameEnums;

    public class AttendantDisturbedState : State
    {
        private AttendantController mController;

        protected override void Enter()
        {
            // The controller is cached on first entry and cleared by Reset, so Resume, which calls
            // Enter again, reuses it.
            if (mController == null)
            {
                mController = (AttendantController) mStateMachineGraph.Controller;
            }

            // An attendant that is already leaving gets no animation or callback and keeps its
            // current movement.
            if (mController.StateSystem.HasStatus(EStatus.IsLeavingConvention))
            {
                return;
            }

            mController.ConventionMover.StayOnPlace();
            mController.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            mController.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantImpatient, OnImpatientCompleted);
        }

        public override void Execute()
        {
        }

        protected override void Exit()
        {
        }

        public override void Reset()
        {
            mController = null;
        }

        private void OnImpatientCompleted()
        {
            if (mController.troublemaker.IsArrested)
            {
                Leave();
                return;
            }

            mController.TweetSender.SendTweet(mController.troublemaker.mGameEvent.Specialization.startTweetIdList,
                                              mController.troublemaker.UniqueId, 0);
            mController.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, Leave);
        }

        private void Leave()
        {
            mController.StateSystem.RemoveStatus(EStatus.Disturbed);
            mController.LeaveConvention(EJournalEntry.Disturbed);
        }
    }
}
