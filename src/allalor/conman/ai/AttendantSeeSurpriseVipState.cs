/*
 * Has an attendant photograph the surprise VIP of the active event, then go back to wandering.
 * With no such event the state ends at once; otherwise it ends from the picture animation's
 * callback.
 */
using BelmeZa;
using SkinAnimations;
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantSeeSurpriseVipState : State
    {
        public AttendantSeeSurpriseVipState() : base()
        {
        }

        protected sealed override void Enter()
        {
            var controller = (AttendantController) mStateMachineGraph.Controller;

            GameEvent7 gameEvent = MonoSingleton<GameEventModule>.Instance.GetFirstGameEvent<GameEvent7>();
            if (gameEvent == null)
            {
                IsStateReadyToEnd = true;
                return;
            }

            gameEvent.TakePicture(controller);
            controller.ConventionMover.StayOnPlace();
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            // Facing updates are turned off so that nothing overrides the forced look toward the
            // VIP during the animation. The callback turns them back on.
            controller.AnimationSystem.IsFacingDirectionUpdated = false;
            controller.AnimationSystem.ForceLookingTowardDirection(gameEvent.SurpriseVip.transform.position);
            controller.AnimationSystem.Play(EAnimations.AttendantPictures, () =>
            {
                controller.AnimationSystem.IsFacingDirectionUpdated = true;
                controller.AnimationSystem.Play(EAnimations.Walk);
                controller.ConventionMover.Wander();
                // This status is added only after the picture animation completes, together with
                // the state's end.
                controller.StateSystem.AddStatus(GameEnums.EStatus.TakenPictureOfSurpriseVip);
                IsStateReadyToEnd = true;
            });
        }

        public sealed override void Execute()
        {
        }

        protected sealed override void Exit()
        {
        }

        public sealed override void Reset()
        {
        }
    }
}
