/*
 * Handles an attendant who needs the toilet. Enter cancels the current visit, adds the NeedToPee
 * status, pauses hunger and starts an idle pee dance. Each Execute first checks for a full
 * bladder: the attendant tweets once, and when the tweet animation ends it marks the state ready
 * to end and leaves the convention. Otherwise it asks the asset finder for the closest toilet and
 * hands it to the Visitor. While no booth is being visited, a small sub-state loop runs
 * FindBathroom, then Walking to a random point, then Standing for 3 seconds, then back to
 * FindBathroom. A path failure sends the loop back to FindBathroom.
 */
using UnityEngine;

using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class AttendantFindBathroomState : State
    {
        private enum AttendantBathroomState
        {
            FindBathroom,
            Standing,
            Tweeting,
            Walking
        }

        private AttendantController controller;

        /// <summary>
        /// Makes the full-bladder branch run its setup only once. It is cleared only by Reset.
        /// </summary>
        private bool TweetSent;

		private AttendantBathroomState CurrentBathroomState;

        private float StandingStartTime;
        /// <summary>
        /// The Standing pause lasts this many seconds.
        /// </summary>
        private float StandingIdleTime = 3f;

        private Vector3 TargetPosition;

        public AttendantFindBathroomState()
        {
        }

        protected override void Enter()
        {
            if (controller == null)
            {
                controller = (AttendantController)mStateMachineGraph.Controller;
            }

            // Hunger stays paused while the attendant searches. It is resumed in the full-bladder
            // branch.
            controller.BodyMonitor.IsHungerPaused = true;

			controller.StateSystem.AddStatus(GameEnums.EStatus.NeedToPee);
            controller.Visitor.CancelVisit();
			controller.ConventionMover.StayOnPlace();
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantPeeDanceIdleInLoop);
            controller.ConventionMover.PathToDestinationNotFound += OnPathNotFound;

			CurrentBathroomState = AttendantBathroomState.FindBathroom;
        }

        public override void Execute()
        {
            // A full bladder takes priority over searching. After the tweet, every later Execute
            // returns here, so the sub-state loop stops running.
            if(controller.BodyMonitor.IsBladderFull == true)
            {
                if(TweetSent == true)
                {
                    return;
                }
                CurrentBathroomState = AttendantBathroomState.Tweeting;
                controller.ConventionMover.StayOnPlace();
						            	controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, delegate
                {
                    // This runs when the tweet animation completes, not when the tweet is sent.
                    IsStateReadyToEnd = true;
                    controller.LeaveConvention(EJournalEntry.BladderAtLimit);
                });
                controller.TweetSender.SendTweet(ConventionModule.Instance.AttendeesConfiguration.bladderTweetIdList, controller.Properties);
                TweetSent = true;
                controller.BodyMonitor.IsHungerPaused = false;
                return;
            }
            else if (controller.Visitor.VisitingBooth == false)
            {
				// The search runs every frame while not visiting. If no toilet is found, the
				// wandering loop below carries on.
				BoothController closestBathroom = controller.ConventionAssetFinder.FindAndGetFacility(EBoothType.Toilet);
				if (closestBathroom)
				{
					controller.Visitor.SetVisitingBooth(closestBathroom);
				}
            }

			switch(CurrentBathroomState)

			{
				case AttendantBathroomState.FindBathroom:

					// While the Visitor has a booth, the state stays in FindBathroom and issues no
					// movement of its own.
					if (controller.Visitor.VisitingBooth == false)
					{
						CurrentBathroomState = AttendantBathroomState.Walking;
						// A random convention point is requested with validateWater set to true.
						// The stored target is then replaced with the mover's accepted
						// destination.
						TargetPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention(validateWater: true);
						controller.ConventionMover.SetDestination(TargetPosition);
						controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantWandering);
						TargetPosition = controller.ConventionMover.TargetDestination;
						controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantPeeDanceMoveInLoop);
					}

					break;

				case AttendantBathroomState.Standing:

					// Example: StandingStartTime 10.0 and Time.time 13.1 give 3.1 > 3, so the loop
					// returns to FindBathroom.
					if (Time.time - StandingStartTime > StandingIdleTime)
					{
						CurrentBathroomState = AttendantBathroomState.FindBathroom;
					}

					break;

				case AttendantBathroomState.Walking:

					// Arrival means being within 1 unit of the stored target.
					if (Vector3.Distance(controller.gameObject.transform.position, TargetPosition) < 1f)
					{
						CurrentBathroomState = AttendantBathroomState.Standing;
						controller.ConventionMover.StayOnPlace();
						StandingStartTime = Time.time;
						controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantPeeDanceIdleInLoop);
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

        override protected void Exit()
        {
            controller.ConventionMover.PathToDestinationNotFound -= OnPathNotFound;
        }

        override public void Reset()
        {
            controller = null;
            // Clearing these together lets a reused instance start from FindBathroom with the
            // tweet available again.
            CurrentBathroomState = AttendantBathroomState.FindBathroom;
            TweetSent = false;
        }

		private void OnPathNotFound()
		{
			// The next Execute picks a new random point if still no booth is being visited.
			CurrentBathroomState = AttendantBathroomState.FindBathroom;
		}
    }

}
