/*
 * Latched transition condition for the Marco Polo controller. Initialize clears the flag and
 * subscribes to LeavingConvention, and the event sets the flag. Uninitialize unsubscribes, so a
 * departure after the state ends is not recorded.
 */
namespace allalor.conman.ai
{
    public class MarcoPoloOnLeavingDependency : StateTransitionDependency
    {
        private MarcoPoloController mController;

        public override bool Verify()
        {
            return mIsSatisfied;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            mController = (MarcoPoloController) mStateMachineGraph.Controller;
            mController.LeavingConvention += OnLeavingConvention;
        }

        public override void Uninitialize()
        {
            mController.LeavingConvention -= OnLeavingConvention;
        }

        private void OnLeavingConvention()
        {
            mIsSatisfied = true;
        }
    }
}
