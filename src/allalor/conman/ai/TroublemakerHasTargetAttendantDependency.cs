/*
 * Transition condition that holds while the troublemaker has an attendant to disturb. It is read
 * live from the controller, which is fetched on each Initialize.
 */
namespace allalor.conman.ai
{
    public class TroublemakerHasTargetAttendantDependency : StateTransitionDependency
    {
        private TroubleMakerController controller;

        public override bool Verify()
        {
            return this.controller.AttendantToDisturb != null;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            controller = mStateMachineGraph.Controller as TroubleMakerController;
        }
    }
}
