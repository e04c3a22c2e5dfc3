/*
 * Stops an attendant for a talk animation while it is being surveyed, then returns it to the state
 * it came from.
 */
using SkinAnimations;

namespace allalor.conman.ai
{
    public class AttendantSurveyState : State
    {
        AttendantController mAttendeeController;

        public AttendantSurveyState() : base()
        {
        }

        protected sealed override void Enter()
        {
            if (mAttendeeController == null)
            {
                mAttendeeController = (AttendantController)mStateMachineGraph.Controller;
            }

            mAttendeeController.ConventionMover.StayOnPlace();
            mAttendeeController.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            mAttendeeController.AnimationSystem.Play(EAnimations.Talk, OnTalkAnimationDone);
        }

        public sealed override void Execute()
        {
        }

        protected sealed override void Exit()
        {
        }

        void OnTalkAnimationDone()
        {
            mAttendeeController.StateSystem.RemoveStatus(GameEnums.EStatus.BeingSurveyed);
            // The change back to the previous state is made from the animation callback. No Reset
            // override exists here, so the cached controller stays between uses.
            mStateMachineGraph.ChangeState(mPreviousState, this);
        }
    }
}
