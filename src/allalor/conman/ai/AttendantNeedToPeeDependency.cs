/*
 * Transition condition that holds while the attendant's bladder is critical. The body monitor
 * comes from the graph's AttendantController on first Initialize and is cached until Reset clears
 * it.
 */
namespace allalor.conman.ai
{
    public class AttendantNeedToPeeDependency : StateTransitionDependency
    {
        private BodyMonitor body;

        public override bool Verify()
        {
            return this.body.IsBladderCritical;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);

            if (!this.body)
            {
                this.body = (mStateMachineGraph.Controller as AttendantController).BodyMonitor;
            }
        }

        public override void Reset()
        {
            this.body = null;
        }
    }
}
