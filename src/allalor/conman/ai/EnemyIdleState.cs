/*
 * Freezes an enemy out of sight: Enter hides its toggleable visual, remembers the mover's
 * destination and stops it, and Exit sends it back toward that destination and shows the visual
 * again.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class EnemyIdleState : State
    {
        private EnemyController controller;
        private Vector3 mTargetDestination;

        public override void Execute() {}

        protected override void Enter()
        {
            this.controller = this.mStateMachineGraph.Controller as EnemyController;
            this.controller.ToggleableVisual.SetActive(false);
            this.mTargetDestination = controller.ConventionMover.TargetDestination;
            this.controller.ConventionMover.StayOnPlace();
        }

        protected override void Exit()
        {
            this.controller.ConventionMover.SetDestination(this.mTargetDestination);
            // Stores the destination as the mover reports it after the new SetDestination call.
            this.mTargetDestination = controller.ConventionMover.TargetDestination;
            this.controller.ToggleableVisual.SetActive(true);
        }
    }
}
