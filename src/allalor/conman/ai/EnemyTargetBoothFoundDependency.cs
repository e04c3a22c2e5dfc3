/*
 * Transition condition that holds as soon as the enemy's group has a target booth. The controller
 * is refetched on each Initialize and the booth is read live.
 */
namespace allalor.conman.ai
{
    public class EnemyTargetBoothFoundDependency : StateTransitionDependency
    {
        private EnemyController controller;

        public override bool Verify()
        {
            return this.controller.Group.TargetBooth != null;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            controller = mStateMachineGraph.Controller as EnemyController;
        }
    }
}
