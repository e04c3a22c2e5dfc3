/*
 * Walks an attendant to the exit door and removes it from the convention there, or after being
 * trapped too many times. Enter subscribes to the mover's path-found and path-not-found events and
 * Exit unsubscribes. Each frame, Execute snaps the exit to the navmesh, re-targets the mover if
 * its target has drifted, and finishes within two units. A failed path marks the attendant Trapped
 * and starts a coroutine that either waits and retries or plays a death animation. The leave
 * animation and speed follow status flags and are re-derived on enter, on resume, on each found
 * path and on each retry.
 */
using System.Collections;
using BelmeZa;

namespace allalor.conman.ai
{
    public class AttendantLeaveConventionState : State
    {        
        /// <summary>
        /// Fetched from the state machine graph when null; Reset clears it so the next Enter or
        /// found-path callback fetches it again.
        /// </summary>
        private AttendantController controller;
        /// <summary>
        /// SetMovementSpeedAndAnimation writes this only when a listed status is set, so otherwise
        /// it keeps its previous value until Reset.
        /// </summary>
        private SkinAnimations.EAnimations LeaveAnimationToPlay = SkinAnimations.EAnimations.Walk;
        /// <summary>
        /// Handle for the running TrappedCoroutine, kept so Exit or a found path can stop it; null
        /// when none is running.
        /// </summary>
        private UnityEngine.Coroutine TrappedDeathCoroutine = null;

        /// <summary>
        /// Counts retry waits that are still allowed before death; Reset leaves it untouched.
        /// </summary>
        private int mTrappedCount = 0;

        private UnityEngine.Vector3 TargetDestination;

        protected override void Enter()
        {
            if (controller == null)
            {
                controller = (AttendantController)mStateMachineGraph.Controller;
            }

            
            // Handlers are attached before SetDestination below, so the result of that request
            // reaches them.
            controller.ConventionMover.PathToDestinationFound += OnPathToExitFound;
            controller.ConventionMover.PathToDestinationNotFound += OnPathToExitNotFound;
            controller.ConventionMover.TurnOffObstacleAvoidance();
            controller.ConventionMover.ToggleOffMaxTravelDuration();
            controller.StateSystem.AddStatus(GameEnums.EStatus.Busy);
            controller.Visitor.CancelVisit();
            SetMovementSpeedAndAnimation();
            controller.AnimationSystem.Play(LeaveAnimationToPlay);
            controller.ConventionMover.SetDestination(MonoSingleton<ConventionEditorModule>.Instance.ExitDoorPosition);

            // Only the Panic or Nauseous branch picks RunPanic, so only those attendants voice
            // fear on entry.
            if (LeaveAnimationToPlay == SkinAnimations.EAnimations.RunPanic)
            {
                PlayScaredVoiceOver();
            }
        }

        public override void Execute()
        {
            // While trapped, the coroutine owns movement and animation, so Execute stands aside.
            if (controller.StateSystem.HasStatus(GameEnums.EStatus.Trapped))
            {
                return;
            }
            
            TargetDestination = PositionsFinderUtility.FindClosestPointOnNavMesh(MonoSingleton<ConventionEditorModule>.Instance.ExitDoorPosition);
            // Once the attendant is within 2 units of the snapped exit, it is removed,
            // ConventionLeft is raised and the behaviour stops; the return skips re-targeting.
            if (UnityEngine.Vector3.Distance(controller.gameObject.transform.position, TargetDestination) <= 2.0f)
            {
                controller.OnAttendantRemoved();
                OnConventionExitReached();
                controller.StateMachine.StopBehaviour();
                return;
            }
            
            // The destination is re-sent only when the mover's target is more than 0.1 from the
            // snapped exit. A target 0.05 away is left alone, so no new path is requested every
            // frame.
            if (UnityEngine.Vector3.Distance(controller.ConventionMover.TargetDestination, TargetDestination) > 0.1f)
            {
                controller.ConventionMover.SetDestination(TargetDestination);
                TargetDestination = controller.ConventionMover.TargetDestination;
            }
        }
        
        protected override void Exit()
        {
            controller.ConventionMover.PathToDestinationFound -= OnPathToExitFound;
            controller.ConventionMover.PathToDestinationNotFound -= OnPathToExitNotFound;

            // Stops a pending retry or death sequence so it cannot act after the state has left.
            if (TrappedDeathCoroutine != null)
            {
                controller.StopCoroutine(TrappedDeathCoroutine);
                TrappedDeathCoroutine = null;
            }
        }

        public override void Reset()
        {
            LeaveAnimationToPlay = SkinAnimations.EAnimations.Walk;
            controller = null;
        }

        public override void Resume()
        {
            SetMovementSpeedAndAnimation();
            controller.AnimationSystem.Play(LeaveAnimationToPlay);
            controller.ConventionMover.SetDestination(MonoSingleton<ConventionEditorModule>.Instance.ExitDoorPosition);            
        }

        private void OnConventionExitReached()
        {
            controller.RaiseConventionLeft();
        }

        /// <summary>
        /// Resets to normal speed first, so fast movement lasts only while Panic or Nauseous still
        /// holds. Panic and Nauseous outrank NeedToPee, which outranks Hungry.
        /// </summary>
        private void SetMovementSpeedAndAnimation()
        {
            if (controller == null)
            {
                return;
            }
            
            controller.ConventionMover.MoveNormaly();

            if (controller.StateSystem.HasStatus(GameEnums.EStatus.Panic) 
                || controller.StateSystem.HasStatus(GameEnums.EStatus.Nauseous))
            {
                LeaveAnimationToPlay = SkinAnimations.EAnimations.RunPanic;
                controller.ConventionMover.MoveFast();
            }
            else if (controller.StateSystem.HasStatus(GameEnums.EStatus.NeedToPee))
            {
                LeaveAnimationToPlay = SkinAnimations.EAnimations.AttendantPeeDanceMoveInLoop;
            }
            else if (controller.StateSystem.HasStatus(GameEnums.EStatus.Hungry))
            {
                LeaveAnimationToPlay = SkinAnimations.EAnimations.AttendantWalkHungry;
            }
        }

        private void OnPathToExitFound()
        {
            // Called before the null check; SetMovementSpeedAndAnimation returns early on a null
            // controller.
            SetMovementSpeedAndAnimation();

            if (controller == null)
            {
                controller = (AttendantController)mStateMachineGraph.Controller;
            }

            // Unity's bool conversion also rejects a destroyed controller.
            if (!controller)
            {
                return;
            }

            controller.AnimationSystem.Play(LeaveAnimationToPlay);
            // A path found while trapped cancels the pending retry or death and clears Trapped.
            if (TrappedDeathCoroutine != null)
            {
                controller.StopCoroutine(TrappedDeathCoroutine);
                TrappedDeathCoroutine = null;
                controller.StateSystem.RemoveStatus(GameEnums.EStatus.Trapped);
            }
        }

        private void OnPathToExitNotFound()
        {
            controller.ConventionMover.StayOnPlace();
            controller.StateSystem.AddStatus(GameEnums.EStatus.Trapped);
            // Each failure starts a new coroutine and replaces the stored handle.
            TrappedDeathCoroutine = controller.StartCoroutine(TrappedCoroutine());
        }

        private IEnumerator TrappedCoroutine()
        {
            // With TrappedTweetCountBeforeDeath at 2, the first two failures tweet, hide, wait and
            // retry, and the third failure dies.
            if (mTrappedCount < controller.TrappedTweetCountBeforeDeath)
            {
                ++mTrappedCount;
                // The hide loop and scared voice start only when the Tweet animation completes.
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, () =>
                {
                    controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantHideInLoop);
                    PlayScaredVoiceOver();
                });
                
                
                controller.TweetSender.SendTweet(MonoSingleton<ConventionModule>.Instance.AttendeesConfiguration.trappedTweetIdList);
                                
                // Trapped stays set during this wait, so Execute does nothing until the retry
                // below.
                yield return new UnityEngine.WaitForSeconds(controller.TrappedTweetInterval);
                
                SetMovementSpeedAndAnimation();
                controller.AnimationSystem.Play(LeaveAnimationToPlay);
                controller.ConventionMover.SetDestination(MonoSingleton<ConventionEditorModule>.Instance.ExitDoorPosition);
                controller.StateSystem.RemoveStatus(GameEnums.EStatus.Trapped);
                TrappedDeathCoroutine = null;
                yield break;
            }

            // die
            controller.ConventionMover.PathToDestinationFound -= OnPathToExitFound;
            controller.ConventionMover.PathToDestinationNotFound -= OnPathToExitNotFound;
            
            PoolManager.Instance.CrowdDieVfxPool.GetInstance(MonoSingleton<ResourceModule>.Instance.Crowd.GetCrowdDieVFXResource(), controller.transform.position, UnityEngine.Quaternion.identity, null);
            
            controller.ConventionMover.StayOnPlace();
            PlayScaredVoiceOver();

            // Removal happens in OnDieAnimationEnd, after the animation, rather than here.
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantDie, OnDieAnimationEnd);
            
        }

        /// <summary>
        /// Mirrors the exit-reached path in Execute and also clears Trapped.
        /// </summary>
        private void OnDieAnimationEnd()
        {            
            controller.StateSystem.RemoveStatus(GameEnums.EStatus.Trapped);
            controller.OnAttendantRemoved();
            controller.RaiseConventionLeft();
            controller.StateMachine.StopBehaviour();
        }
        
        private void PlayScaredVoiceOver()
        {
            // Genders other than Female and Male play no voice-over.
            switch (controller.Properties.Gender)
            {
                case EGender.Female:
                    ConManAudioManager.Instance.PlayVoiceOver("generic_female_scared");
                    break;
                case EGender.Male:
                    ConManAudioManager.Instance.PlayVoiceOver("generic_male_scared");
                    break;
            }
        }

    }
}
