/*
 * Sends an enemy toward its group's target booth and stops it on arrival. Enter picks a random
 * point within 5 units of the booth, or a fixed point while the CustomizeBooth tutorial is active;
 * Execute re-routes when the group switches to another booth, and the same arrival callback halts
 * the mover.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class EnemyMoveState : State
    {
        private EnemyController controller;
        /// <summary>
        /// Set in Enter only when the group has a target; while it is null, Execute does not
        /// re-route.
        /// </summary>
        private BoothController CurrentTarget;

        public override void Execute()
        {
            // Re-routes when the group target changes after entry; CurrentTarget is updated,
            // so this runs once per change.
            if (CurrentTarget != null && controller.Group.TargetBooth && CurrentTarget != controller.Group.TargetBooth)
            {
                CurrentTarget = controller.Group.TargetBooth;
                // The new destination is again a random point within 5 units of the new booth.
                controller.ConventionMover.SetDestination(PositionsFinderUtility.GetRandomPositionWithinCircle(controller.Group.TargetBooth.transform.position, 5f), TriggerAttackTargetBoothEvent);
            }
        }

        protected override void Enter()
        {
            this.controller = this.mStateMachineGraph.Controller as EnemyController;

            if (controller.Group.TargetBooth)
            {
                this.CurrentTarget = controller.Group.TargetBooth;

                if (Allalor.ConMan.Tutorial.TutorialModule.Instance.IsTutorialActive(ETutorial.CustomizeBooth))
                {
                    // Fixed destination used instead of a point around the booth while that
                    // tutorial runs.
                    Vector3 goBooth1 = new Vector3(21.0f, 0.0f, 13.0f);

                    controller.ConventionMover.SetDestination(goBooth1, TriggerAttackTargetBoothEvent);
                }
                else
                    controller.ConventionMover.SetDestination(PositionsFinderUtility.GetRandomPositionWithinCircle(controller.Group.TargetBooth.transform.position, 5f),
                    TriggerAttackTargetBoothEvent);
            }
        }

        private void TriggerAttackTargetBoothEvent()
        {
            // On arrival the enemy simply stops in place.
            this.controller.ConventionMover.StayOnPlace();
        }

        protected override void Exit() {}
    }
}
