/*
 * Transition condition that holds when the enemy group's target booth exists and is knocked out.
 * The existence check short-circuits before IsKO is read.
 */
namespace allalor.conman.ai
{
    public class EnemyTargetBoothIsDestroyedDependency : StateTransitionDependency
    {
        private EnemyController controller;

        public override bool Verify()
        {
            return this.controller.Group.TargetBooth && this.controller.Group.TargetBooth.IsKO;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            controller = mStateMachineGraph.Controller as EnemyController;
        }
    }
}
