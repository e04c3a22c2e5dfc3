/*
 * Walks an attendant toward the booth entrance or superfan that its visitor is heading for, and
 * re-paths while that target moves. Enter sets the speed, animation and destination and subscribes
 * to the mover's failure events. Execute follows the target, Resume re-issues the last destination
 * after an interruption, and Exit drops the subscriptions. If no path is found or the attendant
 * gets stuck, the visit is cancelled instead of retried.
 */
using BelmeZa;
using SkinAnimations;
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantReachInterestPointState : State
    {
        AttendantController controller;
        Vector3 mTargetDestination;

        /// <summary>
        /// FindProperWalkAnimation picks this from the previous state, and Reset sets it back to
        /// Walk.
        /// </summary>
        EAnimations WalkAnimation = EAnimations.Walk;
        public AttendantReachInterestPointState() : base()
        {
        }

        bool IsVisiting
        {
            get { return controller.Visitor.VisitingBooth != null || controller.Visitor.VisitingSuperfan != null; }
        }

        bool TargetHasMoved
        {
            // A move of 0.1 units or less does not count, so small jitter in the target causes no
            // new path.
            get { return Vector3.Distance(controller.ConventionMover.TargetDestination, mTargetDestination) > 0.1f; }
        }

        protected sealed override void Enter()
        {
            if (controller == null)
            {
                controller = (AttendantController)mStateMachineGraph.Controller;
            }

            FindProperWalkAnimation();
            controller.ConventionMover.MoveNormaly();

            // These are subscribed before the visiting check, so Exit's unsubscribe is always
            // matched even when Enter returns early.
            controller.ConventionMover.PathToDestinationNotFound += OnUnreachableDestination;
            controller.ConventionMover.AttendantStuckGoingToDestination += OnAttendantStuckOnPlace;

            if (!IsVisiting)
            {
                return;
            }

            controller.ConventionMover.SetDestination(GetTargetPosition());
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantReachInterest);
            // Stores the destination the mover actually accepted, which TargetHasMoved compares
            // against later.
            mTargetDestination = controller.ConventionMover.TargetDestination;
            controller.AnimationSystem.Play(WalkAnimation);

            if (controller.Visitor.VisitingSuperfan != null)
            {
                controller.ConventionMover.MoveFast();
            }
        }

        public sealed override void Execute()
        {
            if (!IsVisiting)
            {
                return;
            }

            // Each frame reads the live target. A new path is requested only when it is more than
            // 0.1 units from the mover's destination, and then the stored value is synced to the
            // mover's choice.
            mTargetDestination = GetTargetPosition();
            if (!TargetHasMoved)
            {
                return;
            }

            controller.ConventionMover.SetDestination(mTargetDestination);
            mTargetDestination = controller.ConventionMover.TargetDestination;
        }

        protected sealed override void Exit()
        {
            controller.ConventionMover.PathToDestinationNotFound -= OnUnreachableDestination;
            controller.ConventionMover.AttendantStuckGoingToDestination -= OnAttendantStuckOnPlace;
        }

        public sealed override void Reset()
        {
            controller = null;
            WalkAnimation = EAnimations.Walk;
        }

        public sealed override void Resume()
        {
            FindProperWalkAnimation();
            controller.AnimationSystem.Play(WalkAnimation);
            controller.ConventionMover.SetDestination(mTargetDestination);
            mTargetDestination = controller.ConventionMover.TargetDestination;

            // A superfan visit goes at MoveFast and any other visit reverts to normal speed.
            if (controller.Visitor.VisitingSuperfan)
            {
                controller.ConventionMover.MoveFast();
            }
            else
            {
                controller.ConventionMover.MoveNormaly();
            }
        }

        Vector3 GetTargetPosition()
        {
            // A booth visit takes precedence over a superfan visit; one of them must be set.
            return controller.Visitor.VisitingBooth != null ? controller.Visitor.VisitingBooth.Entrance.position : controller.Visitor.VisitingSuperfan.gameObject.transform.position;
        }

        void FindProperWalkAnimation()
        {
            // Only the hunger and bathroom predecessors change the animation; any other previous
            // state keeps the current value.
            if(mPreviousState.GetType() == typeof(AttendantFindFoodState))
            {
                WalkAnimation = EAnimations.AttendantWalkHungry;
            }
            else if(mPreviousState.GetType() == typeof(AttendantFindBathroomState))
            {
                WalkAnimation = EAnimations.AttendantPeeDanceMoveInLoop;
            }
        }

        void OnUnreachableDestination()
        {
            controller.Visitor.CancelVisit();
        }

        void OnAttendantStuckOnPlace()
        {
            controller.Visitor.CancelVisit();
        }
    }
}
