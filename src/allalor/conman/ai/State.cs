/*
 * Base class for behaviour states: it holds the owning graph, the outgoing transitions and the
 * previous state, and ties each dependency's lifetime to the state's own. Initialize prepares the
 * dependencies of this state and of every ancestor, then calls Enter; End tears them down, then
 * calls Exit. CanChangeState lets a state hold off unforced transitions until it is ready.
 */
using System.Collections.Generic;

namespace allalor.conman.ai
{
    public abstract class State
    {
        protected StateMachineGraph mStateMachineGraph;
        protected List<StateTransition> mTransitions;
        protected State mPreviousState;

        public HierarchicalState ParentState { get; set; }
        public bool IsStateReadyToEnd { get; protected set; }
        /// <summary>
        /// Used with IsStateReadyToEnd, this lets a state ignore unforced transitions until it
        /// marks itself ready.
        /// </summary>
        public bool IsWaitingForForcedExit { get; set; }

        protected abstract void Enter();
        public abstract void Execute();
        protected abstract void Exit();

        public void Initialize(StateMachineGraph aStateMachineGraph, State aPreviousState = null)
        {
            mStateMachineGraph = aStateMachineGraph;
            mPreviousState = aPreviousState;

            InitializeDependencies(this);
            Enter();
        }

        public List<StateTransition> GetTransitions()
        {
            return mTransitions;
        }

        public void AddTransition(StateTransition aTransition)
        {
            if (mTransitions == null)
            {
                mTransitions = new List<StateTransition>();
            }

            mTransitions.Add(aTransition);
        }

        /// <summary>
        /// Recurses to the root first, so ancestor dependencies are initialized before this
        /// state's. Each dependency is initialized again, with its latch cleared, on every entry.
        /// </summary>
        private void InitializeDependencies(State aState)
        {
            if (aState.ParentState != null)
            {
                InitializeDependencies(aState.ParentState);
            }

            List<StateTransition> transitions = aState.GetTransitions();

            if (transitions == null)
            {
                return;
            }

            for (int i = transitions.Count, j = 0; j < i; j++)
            {
                List<StateTransitionDependency> dependencies = transitions[j].GetDependencies();

                if (dependencies == null)
                {
                    continue;
                }

                for (int k = dependencies.Count, l = 0; l < k; l++)
                {
                    dependencies[l].Initialize(mStateMachineGraph);
                }
            }
        }

        private static void UninitializeDependencies(State aState)
        {
            if (aState.ParentState != null)
            {
                UninitializeDependencies(aState.ParentState);
            }

            List<StateTransition> transitions = aState.GetTransitions();

            if (transitions == null)
            {
                return;
            }

            for (int i = transitions.Count, j = 0; j < i; j++)
            {
                List<StateTransitionDependency> dependencies = transitions[j].GetDependencies();

                if (dependencies == null)
                {
                    continue;
                }

                for (int k = dependencies.Count, l = 0; l < k; l++)
                {
                    dependencies[l].Uninitialize();
                }
            }
        }

        public void End()
        {
            UninitializeDependencies(this);
            Exit();
        }

        public virtual void Pause()
        {
        }

        /// <summary>
        /// Enter runs again on resume without a preceding Exit.
        /// </summary>
        public virtual void Resume()
        {
            Enter();
        }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// Forced transitions always pass. Unforced ones pass unless the state waits for a forced
        /// exit; then IsStateReadyToEnd decides, so waiting and not ready blocks while waiting and
        /// ready allows.
        /// </summary>
        public bool CanChangeState(StateTransition aTransition)
        {
            if (aTransition.IsStateChangeForced)
            {
                return true;
            }

            if (!IsWaitingForForcedExit)
            {
                return true;
            }

            return IsStateReadyToEnd;
        }
    }
}
