/*
 * State that groups child states. Entering it runs EnterAction and hands control straight to its
 * start state, and each child checks this state's transitions before its own.
 */
using System;

namespace allalor.conman.ai
{
    public class HierarchicalState : State
    {
        private State mStartState;
        public Action EnterAction;

        public void AddState(State aState, bool aIsFirstState = false)
        {
            aState.ParentState = this;

            if (aIsFirstState)
            {
                mStartState = aState;
            }
        }

        protected override void Enter()
        {
            EnterAction.Raise();

            if (mStartState != null)
            {
                // This state is passed as the child's previous state, and the change ends this
                // state's dependencies and Exit.
                mStateMachineGraph.ChangeState(mStartState, this);
            }
        }

        public override void Execute()
        {
        }

        protected override void Exit()
        {
        }
    }
}
