/*
 * Handles a hungry attendant in the same way as the bathroom search. Enter pauses the bladder and
 * adds the Hungry status. If the attendant has already eaten its maximum number of meals, Enter
 * removes the status and leaves the convention at once. Execute does nothing while the attendant
 * is leaving. A starving attendant tweets once and leaves after the tweet animation. Otherwise the
 * attendant looks for the closest food booth for the Visitor, and while none is being visited it
 * cycles between finding a stand, walking to a random point and standing for 3 seconds.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantFindFoodState : State
    {
        private enum AttendantHungryState
        {
            FindFoodStand,
            Standing,
            Tweeting,
            Walking
        }

        private AttendantController controller;

        /// <summary>
        /// Makes the starving branch run its setup only once. It is cleared only by Reset.
        /// </summary>
        private bool TweetSent;
		private AttendantHungryState CurrentHungryState;

        private float StandingStartTime;
        /// <summary>
        /// The Standing pause lasts this many seconds.
        /// </summary>
        private float StandingIdleTime = 3f;

        private Vector3 TargetPosition;

        public AttendantFindFoodState()
        {
        }

        protected override void Enter()
        {
            if (controller == null)
            {
                controller = (AttendantController)mStateMachineGraph.Controller;
            }

            // The bladder stays paused while the attendant looks for food. It is resumed in the
            // starving branch.
            controller.BodyMonitor.IsBladderPaused = true;

            controller.StateSystem.AddStatus(GameEnums.EStatus.Hungry);

            // Example: mEatenMealCount 3 with mMaxMealCount 3 leaves immediately. On this path the
            // visit is not cancelled and CurrentHungryState keeps its earlier value.
            if (controller.Visitor.mEatenMealCount >= controller.Visitor.mMaxMealCount)
            {
                controller.StateSystem.RemoveStatus(GameEnums.EStatus.Hungry);
                controller.LeaveConvention(EJournalEntry.Hungry);
                return;
            }
            controller.Visitor.CancelVisit();
			controller.ConventionMover.StayOnPlace();
			controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
			controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantIdleHungry);

			CurrentHungryState = AttendantHungryState.FindFoodStand;
        }

        public override void Execute()
        {
            // Once the attendant is leaving, neither the starving check nor the search runs again.
            if(controller.IsLeavingConvention == true)
            {
                return;
            }
            else if (controller.BodyMonitor.IsStarving == true)
            {
                // After the first tweet, every Execute returns here, which stops the sub-state
                // loop.
                if (TweetSent == true)
                {
                    return;
                }
                CurrentHungryState = AttendantHungryState.Tweeting;
                controller.ConventionMover.StayOnPlace();
				controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, delegate
                {
                    IsStateReadyToEnd = true;
                    // Starving is logged as FacilityNotFound, and the state is marked ready to end
                    // when the tweet animation finishes.
                    controller.LeaveConvention(EJournalEntry.FacilityNotFound);
                });
                controller.TweetSender.SendTweet(ConventionModule.Instance.AttendeesConfiguration.hungerTweetIdList, controller.Properties);
                TweetSent = true;
                controller.BodyMonitor.IsBladderPaused = false;
                return;
            }
            else if (controller.Visitor.VisitingBooth == false)
            {
                // The food search runs every frame while not visiting. With no result, wandering
                // continues.
                BoothController closestFood = controller.ConventionAssetFinder.FindAndGetFacility(EBoothType.Food);
                if (closestFood != null)
                {
                    controller.Visitor.SetVisitingBooth(closestFood);
                }
            }

            switch (CurrentHungryState)

            {
                case AttendantHungryState.FindFoodStand:

                    // While the Visitor has a booth, the state stays in FindFoodStand and issues
                    // no movement of its own.
                    if (controller.Visitor.VisitingBooth == false)
                    {
                        CurrentHungryState = AttendantHungryState.Walking;
                        // Unlike the bathroom search, no water validation is requested. The stored
                        // target is replaced with the mover's accepted destination.
                        TargetPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention();
                        controller.ConventionMover.SetDestination(TargetPosition);
						controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantWandering);
                        TargetPosition = controller.ConventionMover.TargetDestination;
						controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantWalkHungry);
                    }

                    break;

                case AttendantHungryState.Standing:

                    // Example: standing since 20.0 and now 23.5 gives 3.5 > 3, so a new search
                    // begins.
                    if (Time.time - StandingStartTime > StandingIdleTime)
                    {
                        CurrentHungryState = AttendantHungryState.FindFoodStand;
                    }

                    break;

                case AttendantHungryState.Walking:

                    // Arrival means being within 1 unit. The attendant stops, switches to idle
                    // priority and starts the standing timer.
                    if (Vector3.Distance(controller.gameObject.transform.position, TargetPosition) < 1f)
                    {
                        CurrentHungryState = AttendantHungryState.Standing;
						controller.ConventionMover.StayOnPlace();
                        controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);

                        StandingStartTime = Time.time;
						controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantIdleHungry);
                    }

                    // Unity's Vector3 inequality ignores tiny differences, so only a real change
                    // of the mover's target re-sends the destination.
                    if (controller.ConventionMover.TargetDestination != TargetPosition)
                    {
                        controller.ConventionMover.SetDestination(TargetPosition);
                        controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantWandering);
                        TargetPosition = controller.ConventionMover.TargetDestination;
                    }

                    break;
            }
        }

        /// <summary>
        /// This state subscribes to no mover events, so there is nothing to detach.
        /// </summary>
        override protected void Exit()
        {
        }

        override public void Reset()
        {
            controller = null;
            // Clearing these together lets a reused instance start from FindFoodStand with the
            // tweet available again.
            CurrentHungryState = AttendantHungryState.FindFoodStand;
            TweetSent = false;
        }
    }
}
