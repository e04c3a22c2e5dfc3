/*
 * Enter, Execute and Exit are all empty, so this state changes nothing on the attendant by itself.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantGarbageIrritationState : State
    {
        

        public AttendantGarbageIrritationState()
        {
        }

        protected override void Enter()
        {
        }

        public override void Execute()
        {
        }

        override protected void Exit()
        {
        }
    }
}
