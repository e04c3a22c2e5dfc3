/*
 * Transition condition that holds while the fairy guy has at least one reward list waiting to be
 * collected, checked live against the controller's data.
 */
namespace allalor.conman.ai
{
    public class FairyGuyRewardDependency : StateTransitionDependency
    {
        private FairyGuyController mController;

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            mController = (FairyGuyController) aStateMachineGraph.Controller;
        }

        public override bool Verify()
        {
            return mController.Data.NextRewardListToCollect.Count > 0;
        }
    }
}
