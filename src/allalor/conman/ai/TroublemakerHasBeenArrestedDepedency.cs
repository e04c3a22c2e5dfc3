/*
 * Transition condition that holds once the troublemaker controller reports an arrest. The
 * controller is refetched from the graph on each Initialize.
 */
namespace allalor.conman.ai
{
    public class TroublemakerHasBeenArrestedDepedency : StateTransitionDependency
    {
        private TroubleMakerController controller;

        public override bool Verify()
        {
            return this.controller.IsArrested;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            controller = mStateMachineGraph.Controller as TroubleMakerController;
        }
    }
}
