/*
 * Transition condition that holds while the attendant's bladder is full. It reads a body monitor
 * fetched from the graph's AttendantController on first Initialize and cached until Reset.
 */
namespace allalor.conman.ai
{
    public class AttendantUnableToHoldBladderDependency : StateTransitionDependency
    {
        private BodyMonitor mBody;

        public override bool Verify()
        {
            return mBody.IsBladderFull;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);

            if (!mBody)
            {
                mBody = ((AttendantController) mStateMachineGraph.Controller).BodyMonitor;
            }
        }

        public override void Reset()
        {
            mBody = null;
        }
    }
}
