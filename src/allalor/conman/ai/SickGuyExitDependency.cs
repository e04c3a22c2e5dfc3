/*
 * Latched transition condition that becomes true when the sick guy leaves the convention. It trips
 * on the LeavingConvention event while subscribed, or at Initialize if the controller is already
 * leaving. Uninitialize drops the subscription.
 */
namespace allalor.conman.ai
{
    public class SickGuyExitDependency : StateTransitionDependency
    {
        private SickGuyController mController;

        public override bool Verify()
        {
            return mIsSatisfied;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            mController = (SickGuyController) mStateMachineGraph.Controller;
            mController.LeavingConvention += OnLeavingConvention;
            // Entering a state after the kick-out (the vomit state back to targeting) keeps the latch.
            mIsSatisfied = mController.IsLeavingConvention;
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
