/*
 * Sends an attendant running to the Wray booth, marked busy, with asset detection and the maximum
 * travel duration turned off. It returns to its previous state when it reaches the booth or when
 * the SeenWrayBooth status is removed. If fever mode is on when it arrives, it applauds first.
 */
using BelmeZa;
using SkinAnimations;
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantVisitWrayBoothState : State
    {
        AttendantController controller;

        public AttendantVisitWrayBoothState()
            : base()
        {
        }

        protected sealed override void Enter()
        {
            if (controller == null)
            {
                controller = (mStateMachineGraph.Controller as AttendantController);
            }

            controller.ConventionMover.ToggleOffMaxTravelDuration();
            controller.ConventionMover.TurnOffObstacleAvoidance(7f);
            controller.StateSystem.AddStatus(GameEnums.EStatus.Busy);
            controller.ConventionAssetDetector.IsDetecting = false;
            controller.AnimationSystem.Play(EAnimations.Run);
            controller.ConventionMover.MoveFast();
            // The third argument is an integer from 5 to 9, since integer Random.Range excludes
            // 10. OnDestinationReached is the arrival callback.
            controller.ConventionMover.SetDestination(MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.transform.position, OnDestinationReached, Random.Range(5, 10));
        }

        public sealed override void Execute()
        {
            // If the SeenWrayBooth status is removed, the trip stops and the attendant returns to
            // its previous state.
            if (!controller.StateSystem.HasStatus(GameEnums.EStatus.SeenWrayBooth))
            {
                mStateMachineGraph.ChangeState(mPreviousState, this);
            }
        }

        protected sealed override void Exit()
        {
            controller.ConventionMover.ToggleOnMaxTravelDuration();
            controller.StateSystem.RemoveStatus(GameEnums.EStatus.Busy);
            // VisitedWrayBooth is added on every exit, including an abort from Execute.
            controller.StateSystem.AddStatus(GameEnums.EStatus.VisitedWrayBooth);
        }

        public sealed override void Reset()
        {
            controller = null;
        }

        void OnDestinationReached()
        {
            if (MonoSingleton<BuffModule>.Instance.FeverModeController.IsFeverModeActive)
            {
                controller.ConventionMover.StayOnPlace();
                controller.AnimationSystem.Play(EAnimations.AttendantApplaud, () =>
                {
                    mStateMachineGraph.ChangeState(mPreviousState, this);
                });
            }
            else
            {
                mStateMachineGraph.ChangeState(mPreviousState, this);
            }
            // This runs right after the branch, so in fever mode the speed is back to normal while
            // the applause animation is still playing.
            controller.ConventionMover.MoveNormaly();
        }
    }
}
