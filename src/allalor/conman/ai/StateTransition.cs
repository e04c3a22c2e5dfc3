/*
 * Edge from one state to another, guarded by dependencies that must all verify. The constructor
 * registers the transition with its source state, so creating it is enough to wire it into the
 * graph.
 */
using System.Collections.Generic;

namespace allalor.conman.ai
{
    public class StateTransition
    {
        private List<StateTransitionDependency> mDependencies;

        public State TargetState { get; private set; }
        public bool IsStateChangeForced { get; set; }

        public StateTransition(State aFromState, State aTargetState)
        {
            TargetState = aTargetState;
            aFromState.AddTransition(this);
        }

        public List<StateTransitionDependency> GetDependencies()
        {
            return mDependencies;
        }

        public void AddDependency(StateTransitionDependency aDependency)
        {
            if (mDependencies == null)
            {
                mDependencies = new List<StateTransitionDependency>();
            }

            mDependencies.Add(aDependency);
        }

        /// <summary>
        /// With no dependencies the result is always true. Otherwise checking stops at the first
        /// false dependency, so later ones are not polled.
        /// </summary>
        public bool VerifyDependencies()
        {
            if (mDependencies == null)
            {
                return true;
            }

            for (int i = mDependencies.Count, j = 0; j < i; j++)
            {
                if (!mDependencies[j].Verify())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
