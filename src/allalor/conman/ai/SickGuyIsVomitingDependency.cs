/*
 * Transition condition read live from the controller's vomiting flag; the controller is cast from
 * the graph on every access, so nothing is cached or reset.
 */
namespace allalor.conman.ai
{
    public class SickGuyIsVomitingDependency : StateTransitionDependency
    {
        private SickGuyController Controller
        {
            get
            {
                return (SickGuyController) mStateMachineGraph.Controller;
            }
        }

        public override bool Verify()
        {
            return Controller.IsVomiting;
        }
    }
}
