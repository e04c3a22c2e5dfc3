/*
 * Walks an attendant who is visiting a toilet booth to the bathroom point for its gender and waits
 * there while its visit time counts up to the booth's limit. It then empties the bladder and
 * leaves the booth. Enter registers the visit and turns off avoidance, the collider and body
 * updates. Execute steers each frame until the attendant is within one unit, then starts the
 * waiting coroutine. Exit stops that coroutine and restores what Enter changed. An overflowing
 * toilet or a Flushtergeist in it cuts the wait short with a tweet and a departure from the
 * convention.
 */
namespace allalor.conman.ai
{
    using System.Collections;
    using BelmeZa;
    using UnityEngine;

    public class AttendantEmptyBladderState : State
    {
        private AttendantController controller;
        private float VisitTimeLimit;
        /// <summary>
        /// Non-null from the start of the wait; Execute treats it as the signal to stop steering
        /// and never start a second wait.
        /// </summary>
        private IEnumerator GetReleivedCoroutine;
        private Vector3 mTargetDestination;
        private ToiletController mToiletController;

        protected override void Enter()
        {
            if (controller == null)
            {
                controller = (AttendantController) mStateMachineGraph.Controller;
            }

            // Only a visit to a ToiletController is handled; otherwise nothing is set up. The
            // unsubscribe in Exit is then harmless, since removing a handler that was never added
            // does nothing.
            if (!controller.Visitor.VisitingBooth || controller.Visitor.VisitingBooth.GetType() != typeof(ToiletController))
            {
                return;
            }

            controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantPeeDanceMoveInLoop, null);

            mToiletController = (ToiletController) controller.Visitor.VisitingBooth;

            // If the booth does not accept this visitor, the visit is cancelled and none of the
            // movement changes below are made.
            if (!mToiletController.VisitorsSystem.AddVisitor(controller.Visitor))
            {
                controller.Visitor.CancelVisit();
                return;
            }

            // Avoidance and the toggleable collider are turned off for the walk and the wait; Exit
            // restores low-quality avoidance and re-enables the collider.
            controller.ConventionMover.NavMeshAgentController.NavMeshAgent.obstacleAvoidanceType =
                ObstacleAvoidanceType.NoObstacleAvoidance;

            controller.m_ToggleableCollider.enabled = false;
            VisitTimeLimit = mToiletController.VisitorsSystem.VisitTimeLimitInSeconds;
            controller.ConventionMover.PathToDestinationNotFound += OnPathNotFound;
            controller.BodyMonitor.IsPaused = true;

            GetTargetDestination();
            controller.ConventionMover.SetDestination(mTargetDestination, null, 0f);
        }

        public override void Execute()
        {
            if (GetReleivedCoroutine != null)
            {
                return;
            }

            GetTargetDestination();

            // Example: 0.8 units away starts the wait. At 3 units away the attendant re-paths only
            // if the mover's current destination is 0.1 units or more from the target, so small
            // target drifts do not reissue a destination every frame.
            if (Vector3.Distance(controller.gameObject.transform.position, mTargetDestination) <= 1f)
            {
                GetReleivedCoroutine = GetReleived();
                controller.StartCoroutine(GetReleivedCoroutine);
            }
            else if (Vector3.Distance(controller.ConventionMover.TargetDestination, mTargetDestination) >= 0.1f)
            {
                controller.ConventionMover.SetDestination(mTargetDestination, null, 0f);
            }
        }

        protected override void Exit()
        {
            if (!controller)
            {
                return;
            }

            controller.BodyMonitor.IsHungerPaused = false;

            if (GetReleivedCoroutine != null)
            {
                controller.StopCoroutine(GetReleivedCoroutine);
            }

            GetReleivedCoroutine = null;
            controller.ConventionMover.PathToDestinationNotFound -= OnPathNotFound;
            controller.BodyMonitor.IsPaused = false;
            controller.m_ToggleableCollider.enabled = true;
            controller.ConventionMover.NavMeshAgentController.enabled = true;
            controller.ConventionMover.NavMeshAgentController.NavMeshAgent.obstacleAvoidanceType =
                ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        }

        public override void Reset()
        {
            controller = null;
            GetReleivedCoroutine = null;
        }

        /// <summary>
        /// Counts visit time in seconds of convention time. With a limit of 5 and a count starting
        /// at 0, the loop waits five times before relief; a count already at or past the limit
        /// relieves at once. The navigation agent controller stays disabled until relief or Exit.
        /// </summary>
        private IEnumerator GetReleived()
        {
            controller.HideToggleableComponents();

            controller.ConventionMover.NavMeshAgentController.enabled = false;

            while (controller.Visitor.VisitingTimeInSeconds < VisitTimeLimit)
            {
                // Both hazards are checked before each one-second wait, and either one ends the
                // coroutine without relief. The field stays set, so Execute does not start another
                // wait.
                if (mToiletController.IsToiletOverflowing)
                {
                    ToiletOverflowingTweetSender(mToiletController);
                    yield break;
                }

                if (mToiletController.IsFlushtergeistIn)
                {
                    FlushtergeistInTheToiletTweetSender(mToiletController);
                    yield break;
                }

                yield return MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, 1f);

                controller.Visitor.VisitingTimeInSeconds++;
            }

            RelieveAttendantBladder();

            controller.ConventionMover.NavMeshAgentController.enabled = true;
            // The booth is told the visitor left only after relief; the hazard paths cancel the
            // visit instead.
            controller.Visitor.VisitingBooth.VisitorLeft(controller.Visitor);
            controller.Visitor.SetVisitingBooth(null);
        }

        private void RelieveAttendantBladder()
		{
            // Components hidden at the start of the wait are shown again, except in building mode.
            if (!MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode)
	        {
		        controller.ShowToggleableComponents();
	        }
            
            controller.BodyMonitor.ResetBladder();
            controller.StateSystem.RemoveStatus(GameEnums.EStatus.NeedToPee);
            controller.BodyMonitor.IsPaused = false;
            mToiletController.VisitorArrived();
            GetReleivedCoroutine = null;
        }

        /// <summary>
        /// Handles an overflowing toilet. Depletion is paused, the bladder is zeroed, the visit is
        /// cancelled and the attendant stands still. The tweet goes out immediately, tied to the
        /// toilet's floor object, and the attendant leaves with the overflow journal entry once the
        /// tweet animation finishes.
        /// </summary>
        private void ToiletOverflowingTweetSender(ToiletController toilet)
        {
            controller.BodyMonitor.PauseDepletion();
            controller.BodyMonitor.Bladder = 0;
            controller.Visitor.CancelVisit();
            controller.StateSystem.RemoveStatus(GameEnums.EStatus.NeedToPee);
            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet,
                                             delegate
                                             {
                                                 controller.LeaveConvention(EJournalEntry.ToiletOverflow);
                                             });
            controller.TweetSender.SendTweet(toilet.ToiletOverflowSpecialisation.startTweetIdList,
                                              toilet.FloorObject.UniqueId, 0);
        }

        /// <summary>
        /// Same sequence as the overflow case, but the tweet references the toilet's ghost task.
        /// After leaving, the attendant also gets the Panic status.
        /// </summary>
        private void FlushtergeistInTheToiletTweetSender(ToiletController toilet)
        {
            controller.BodyMonitor.PauseDepletion();
            controller.BodyMonitor.Bladder = 0;
            controller.Visitor.CancelVisit();
            controller.StateSystem.RemoveStatus(GameEnums.EStatus.NeedToPee);
            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet,
                                             delegate
                                             {
                                                 controller.LeaveConvention(EJournalEntry.ToiletFlushtergeist);
                                                 controller.StateSystem.AddStatus(GameEnums.EStatus.Panic);
                                             });
            controller.TweetSender.SendTweet(toilet.FlushtergeistScaredTweetId,
                                              toilet.m_GhostTaskReferenceId, 0);
        }

        /// <summary>
        /// With no path found, only the visit is cancelled; this method does not leave the state.
        /// </summary>
        private void OnPathNotFound()
        {
            controller.Visitor.CancelVisit();
        }

        /// <summary>
        /// Does nothing until both controllers and their properties exist, so the previous target
        /// is kept; it starts as the zero vector.
        /// </summary>
        private void GetTargetDestination()
        {
            if (mToiletController == null || mToiletController.Properties == null || controller == null ||
                controller.Properties == null)
            {
                return;
            }

            // The || groups before ?:, so this picks the female bathroom transform for any gender
            // other than Male and the male one for Male. The chosen transform's existence decides
            // the branch; without it, the booth entrance is the target.
            if (!mToiletController.Properties || controller.Properties.Gender != EGender.Male
                                               ? mToiletController.Properties.FemaleBathroom
                                               : mToiletController.Properties.MaleBathroom)
            {
                mTargetDestination = PositionsFinderUtility.FindClosestPointOnNavMesh(
                                                                                        controller.Properties.Gender !=
                                                                                        EGender.Male
                                                                                            ? mToiletController
                                                                                                .Properties
                                                                                                .FemaleBathroom.position
                                                                                            : mToiletController
                                                                                                .Properties
                                                                                                .MaleBathroom.position);
            }
            else
            {
                mTargetDestination =
                    PositionsFinderUtility.FindClosestPointOnNavMesh(controller.Visitor.VisitingBooth.Entrance.position);
            }
        }
    }
}
