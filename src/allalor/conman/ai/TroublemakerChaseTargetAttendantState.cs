/*
 * Walks the troublemaker toward the attendant he means to disturb and re-aims while that attendant
 * moves. DestinationNotReached drops the target; Enter subscribes to it and Exit unsubscribes. The
 * controller is cached on the first Enter and cleared by Reset.
 */
using UnityEngine;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class TroublemakerChaseTargetAttendantState : State
    {
        private TroubleMakerController controller;

        private Vector3 mTargetDestination;
        
        protected override void Enter()
        {
            if (controller == null)
            {
                controller = mStateMachineGraph.Controller as TroubleMakerController;
            }

            controller.ConventionMover.DestinationNotReached += OnDestinationNotReached;
            
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
            
            mTargetDestination = controller.AttendantToDisturb.transform.position;
            controller.ConventionMover.SetDestination(mTargetDestination, null, 0.0f);

            // Reads the destination back from the mover, which may have adjusted it. Execute
            // compares against that stored value.
            mTargetDestination = controller.ConventionMover.TargetDestination;
        }

        public override void Execute()
        {
            mTargetDestination = controller.AttendantToDisturb.transform.position;
            // Re-paths only when the attendant has drifted more than 1 unit from the current
            // destination. For example, at 0.8 no call is made, while at 1.5 the new position is
            // clamped and set.
            if (Vector3.Distance(mTargetDestination, controller.ConventionMover.TargetDestination) > 1.0f)
            {
                // Only this re-path step clamps the position to the convention; Enter uses the raw
                // attendant position.
                mTargetDestination = PositionsFinderUtility.ClampWithinConvention(mTargetDestination);
                controller.ConventionMover.SetDestination(mTargetDestination, null, 0.0f);
                mTargetDestination = controller.ConventionMover.TargetDestination;
            }

            // Restores the Walk animation if another one has taken over. No animation data means
            // no change.
            if (controller.AnimationSystem.CurrentAnimationData != null && controller.AnimationSystem.CurrentAnimationData.Animation != global::SkinAnimations.EAnimations.Walk)
            {
                controller.AnimationSystem.Play(global::SkinAnimations.EAnimations.Walk);
            }
        }

        protected override void Exit()
        {
            controller.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
        }

        public override void Reset()
        {
            controller = null;
        }

        private void OnDestinationNotReached()
        {
            // Clears the controller's target when the path fails.
            controller.UntargetAttendantToDisturb();
        }
    } // end of class
} // end of namespace
