/*
 * Transition condition that holds once the enemy's group is defeated. The controller is fetched
 * again on every Initialize and the flag is read live in Verify.
 */
namespace allalor.conman.ai
{
    public class EnemyIsDefeatedDependency : StateTransitionDependency
    {
        private EnemyController controller;

        public override bool Verify()
        {
            return this.controller.Group.GroupIsDefeated;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            controller = aStateMachineGraph.Controller as EnemyController;
        }
    }
}
