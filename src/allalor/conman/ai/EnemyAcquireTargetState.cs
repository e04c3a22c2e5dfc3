/*
 * Keeps an enemy roaming random convention points while its group has no booth to attack, and lets
 * the group leader pick the next target. Enter starts the walk, may choose a booth and order the
 * rampage, then sends the enemy wandering. Execute picks a new wander point near arrival and, for
 * the leader, keeps looking for a booth until none remain, then makes the group leave. Exit halts
 * movement.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class EnemyAcquireTargetState : State
    {
        private EnemyController controller;
        private Vector3 TargetPosition;

        public override void Execute()
        {
            // Within 5 units of the current point a new random point is chosen, so the enemy keeps
            // moving instead of standing at its goal.
            if (Vector3.Distance(controller.gameObject.transform.position, this.TargetPosition) < 5f)
                WanderConvention();

            if (controller.GroupMember.IsLeader)
            {
                if (controller.Group.TargetBooth == null)
                {
                    // With no booths left to destroy, or none returned by the selector, the whole
                    // group leaves and the special message screen is hidden.
                    if (controller.Group.RemainingBoothsToDestroy <= 0)
                    {
                        controller.Group.LeaveConvention();
                        ConManScreenManager.Instance.HideScreen(EScreen.ColdStartSpecialMessageScreen);
                    }
                    else
                    {
                        // Booths whose ids are in the group's attacked list are passed in so the
                        // selector can rule them out.
                        BoothController goalBooth = controller.BoothAttraction.SelectBoothToAttack(controller.Group.AttackedBoothUniqueIdList);

                        if (goalBooth != null) controller.Group.SetBoothTarget(controller.GroupMember, goalBooth);
                        else
                        {
                            controller.Group.LeaveConvention();
                            ConManScreenManager.Instance.HideScreen(EScreen.ColdStartSpecialMessageScreen);
                        }
                    }
                }
            }
        }

        protected override void Enter()
        {
            this.controller = (EnemyController)mStateMachineGraph.Controller;
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.AlienWalk);

            if (controller.GroupMember.IsLeader && controller.Group.TargetBooth == null)
            {
                if (controller.Group.RemainingBoothsToDestroy > 0)
                {
                    BoothController goalBooth = controller.BoothAttraction.SelectBoothToAttack(controller.Group.AttackedBoothUniqueIdList);

                    if (goalBooth != null) controller.Group.SetBoothTarget(controller.GroupMember, goalBooth);

                    // The rampage order is given even when the selector returned null.
                    controller.GroupMember.OrderToRampageConvention(goalBooth);
                }
            }

            WanderConvention();
        }

        private void WanderConvention()
        {
            this.TargetPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention();
            this.controller.ConventionMover.SetDestination(this.TargetPosition);
            // The distance check in Execute uses the destination the mover reports back, not the
            // raw random point.
            this.TargetPosition = this.controller.ConventionMover.TargetDestination;
        }

        protected override void Exit()
        {
            this.controller.ConventionMover.StayOnPlace();
        }
    }
}
