/*
 * Latched transition condition. Each Initialize clears the flag and subscribes to the Karen
 * controller's GivingTip event, and the first tip sets the flag until the next Initialize or
 * Reset.
 */
namespace allalor.conman.ai
{
    public class KarenGiveTipDependency : StateTransitionDependency
    {
        private KarenController mKarenController;

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            mKarenController = (KarenController) mStateMachineGraph.Controller;
            mKarenController.GivingTip += OnGivingTip;
        }

        public override void Uninitialize()
        {
            mKarenController.GivingTip -= OnGivingTip;
        }

        private void OnGivingTip()
        {
            mIsSatisfied = true;
        }
    }
}
