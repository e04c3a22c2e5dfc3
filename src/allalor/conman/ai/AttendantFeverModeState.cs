/*
 * Sends an attendant running to a random point within 5 units of the Wray booth while fever mode
 * lasts, then stops it there to play one randomly chosen celebration animation. Enter resets
 * bladder and hunger, pauses their depletion, sets the Fever status and routes three mover failure
 * events to OnDestinationNotReached, so a blocked or stuck trip starts the celebration wherever
 * the attendant stands. Execute tests for arrival each frame and re-sends the destination if the
 * mover's target has drifted. It returns to the previous state once the fever mode controller
 * reports fever inactive. Exit reverses the depletion pause, status, subscriptions and fast
 * movement.
 */
using System.Collections.Generic;
using UnityEngine;

namespace allalor.conman.ai
{
	public class AttendantFeverModeState : State
	{
		private AttendantController controller;
		/// <summary>
		/// Pool for the celebration pick: Random.Range with int bounds excludes the upper bound, so
		/// indexes 0 to 2 can each be chosen.
		/// </summary>
		private List<SkinAnimations.EAnimations> mFeverModeAnimations = new List<SkinAnimations.EAnimations>
		{
			SkinAnimations.EAnimations.AttendantfightCheering,
			SkinAnimations.EAnimations.AttendantDance,
			SkinAnimations.EAnimations.AttendantApplaudInLoop
		};
		private Vector3 mTargetPosition;
		/// <summary>
		/// Becomes true once the celebration starts. Resume uses it to choose between restarting
		/// the celebration and running Enter again.
		/// </summary>
		private bool mReachedWrayBooth;

		public AttendantFeverModeState() { }

		protected override void Enter()
		{
			// The controller is cached across entries and cleared only by Reset.
			if (controller == null)
			{
				controller = (AttendantController)mStateMachineGraph.Controller;
			}
			// Cleared on every entry, because Exit leaves the flag as it was.
			mReachedWrayBooth = false;
			controller.BodyMonitor.ResetBladder();
			controller.BodyMonitor.ResetHunger();
			controller.BodyMonitor.PauseDepletion();
			controller.StateSystem.SetStatus(GameEnums.EStatus.Fever);
			controller.ConventionMover.DestinationNotReached += OnDestinationNotReached;
			controller.ConventionMover.PathToDestinationNotFound += OnDestinationNotReached;
			controller.ConventionMover.AttendantStuckGoingToDestination += OnDestinationNotReached;
			// The target is a random point in a circle of radius 5 around the Wray booth's
			// position.
			mTargetPosition = PositionsFinderUtility.GetRandomPositionWithinCircle(ConventionEditorModule.Instance.WrayBooth.transform.position, 5);
			controller.ConventionMover.MoveFast();
			controller.ConventionMover.SetDestination(mTargetPosition);
			controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantReachInterest);
			// The stored target is replaced with the destination the mover actually accepted, so
			// the 2-unit arrival test and the 0.1 drift test compare against that point.
			mTargetPosition = controller.ConventionMover.TargetDestination;
			controller.AnimationSystem.Play(SkinAnimations.EAnimations.Run);
		}

		public override void Execute()
		{
			if (!mReachedWrayBooth)
			{
				// Arrival means being within 2 units of the stored target, e.g. 1.8 units away
				// counts and 2.0 does not.
				if (Vector3.Distance(controller.transform.position, mTargetPosition) < 2f)
				{
					mReachedWrayBooth = true;
					controller.ConventionMover.StayOnPlace();
					controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
					// This matches StartFever: one of the three animations is picked at random,
					// and the voice-over depends on which one.
					SkinAnimations.EAnimations loAnimation = mFeverModeAnimations[Random.Range(0, mFeverModeAnimations.Count)];
					controller.AnimationSystem.Play(loAnimation);
					PlayFeverModeVoiceOver(loAnimation);
				}
				else if (Vector3.Distance(mTargetPosition, controller.ConventionMover.TargetDestination) > 0.1f)
				{
					// This is reached when the mover's target is more than 0.1 units from the
					// stored one. The destination is sent again and the stored target is
					// refreshed.
					controller.ConventionMover.SetDestination(mTargetPosition);
					controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantReachInterest);
					mTargetPosition = controller.ConventionMover.TargetDestination;
				}
			}
			// This runs every frame, even after arrival. If there is no previous state, the
			// attendant stays in fever mode.
			if (!BuffModule.Instance.FeverModeController.IsFeverModeActive && mPreviousState != null)
			{
				mStateMachineGraph.ChangeState(mPreviousState, this);
			}
		}

		protected override void Exit()
		{
			controller.BodyMonitor.ResumeDepletion();
			controller.StateSystem.RemoveStatus(GameEnums.EStatus.Fever);
			controller.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
			controller.ConventionMover.PathToDestinationNotFound -= OnDestinationNotReached;
			controller.ConventionMover.AttendantStuckGoingToDestination -= OnDestinationNotReached;
			// Undoes the MoveFast set in Enter.
			controller.ConventionMover.MoveNormaly();
		}

		override public void Reset()
		{
			controller = null;
		}

		override public void Resume()
		{
			// After arrival only the celebration restarts. Before arrival the whole Enter setup
			// runs again, including a new random target.
			if (mReachedWrayBooth ==  true)
			{
				StartFever();
			}
			else
			{
				Enter();
			}
		}

		private void StartFever()
		{
			mReachedWrayBooth = true;
			controller.ConventionMover.StayOnPlace();
			controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
			SkinAnimations.EAnimations loAnimation = mFeverModeAnimations[Random.Range(0, mFeverModeAnimations.Count)];
			controller.AnimationSystem.Play(loAnimation);
			PlayFeverModeVoiceOver(loAnimation);
		}

		/// <summary>
		/// The first failure event starts the celebration in place and detaches all three handlers,
		/// so later failures can't run StartFever again and repick the animation.
		/// </summary>
		private void OnDestinationNotReached()
		{
			StartFever();
			controller.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
			controller.ConventionMover.PathToDestinationNotFound -= OnDestinationNotReached;
			controller.ConventionMover.AttendantStuckGoingToDestination -= OnDestinationNotReached;
		}


		private void PlayFeverModeVoiceOver(SkinAnimations.EAnimations aAnimation)
		{
			
			// While the convention is paused, no voice-over plays; the animation has already
			// started.
			if (ConventionModule.Instance.IsConventionPaused== true)
			{
				return;
			}
			// A voice-over plays only for the cheering animation and only for the Female or Male
			// gender. Dance and applause are silent.
			EGender gender = controller.Properties.Gender;
			switch (gender)
			{
				case EGender.Female:
					switch (aAnimation)
					{
						case SkinAnimations.EAnimations.AttendantfightCheering:
							ConManAudioManager.Instance.PlayVoiceOver("generic_female_fever_mode", 1, 0.0F, 0.0F);
							break;
						default:
							break;
					}
					break;
				case EGender.Male:
					switch (aAnimation)
					{
						case SkinAnimations.EAnimations.AttendantfightCheering:
							ConManAudioManager.Instance.PlayVoiceOver("generic_male_fever_mode", 1, 0.0F, 0.0F);
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
			
		}
	}
}
