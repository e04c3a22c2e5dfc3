/*
 * Marks the attendant as broke on entry, sends it out of the convention with a wallet-empty
 * journal entry, and flags the state as finished at once.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantWalletEmptyState : State
    {
        public override void Execute() {}
        protected override void Exit() {}

        protected override void Enter()
        {
            AttendantController attendant = (AttendantController) mStateMachineGraph.Controller;

            attendant.StateSystem.AddStatus(GameEnums.EStatus.Broke);
            attendant.LeaveConvention(EJournalEntry.WalletEmpty);
            this.IsStateReadyToEnd = true;
        }
    }
}
