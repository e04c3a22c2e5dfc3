/*
 * Transition condition that holds when the attendant's wallet currency is exactly zero. The wallet
 * is taken from the graph's AttendantController on first Initialize and dropped by Reset.
 */
namespace allalor.conman.ai
{
    public class AttendantWalletIsEmptyDependency : StateTransitionDependency
    {
        private Wallet wallet;

        public override bool Verify()
        {
            return this.wallet.m_Currency == 0;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);

            if (!this.wallet)
            {
                this.wallet = (mStateMachineGraph.Controller as AttendantController).Wallet;
            }
        }

        public override void Reset()
        {
            this.wallet = null;
        }
    }
}
