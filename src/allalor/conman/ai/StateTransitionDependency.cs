/*
 * Base transition condition built around a latch: Initialize and Reset clear it and Verify returns
 * it. Subclasses either set it from events or updates or override Verify to poll state.
 */
namespace allalor.conman.ai
{
    public class StateTransitionDependency
    {
        protected bool mIsSatisfied;
        protected StateMachineGraph mStateMachineGraph;

        public virtual bool Verify()
        {
            return mIsSatisfied;
        }

        public virtual void Reset()
        {
            mIsSatisfied = false;
        }

        public virtual void Initialize(StateMachineGraph aStateMachineGraph)
        {
            mStateMachineGraph = aStateMachineGraph;
            mIsSatisfied = false;
        }

        public virtual void Uninitialize()
        {
        }
    }
}
