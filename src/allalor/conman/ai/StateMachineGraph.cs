/*
 * Owns a character's states and runs them. Each update checks transitions of the current state and
 * its ancestors, switches state if one fires, then executes whichever state is current. Status
 * flags record whether the graph is started and whether it is paused. Start enters the first
 * state, Stop ends the current one, and Reset rewinds states and dependencies without calling
 * Enter or Exit.
 */
using System;
using System.Collections.Generic;

namespace allalor.conman.ai
{
    public class StateMachineGraph
    {
        [Flags]
        public enum EStateMachineStatus
        {
            None = 0,
            Active = 1 << 0,
            Paused = 1 << 1
        }

        private readonly List<State> mStates = new List<State>();
        private State mFirstState;
        private EStateMachineStatus mActiveStatuses = EStateMachineStatus.None;

        private string mStatesTrail = string.Empty;

        public State CurrentState { get; private set; }

        public AIController Controller { get; private set; }

        public StateMachineGraph(AIController aController)
        {
            Controller = aController;
        }

        public void Update()
        {
            if (HasStatus(EStateMachineStatus.Paused))
            {
                return;
            }

            // If a transition fires, the state it enters is executed in this same update.
            VerifyTransitions(CurrentState);
            CurrentState.Execute();
        }

        /// <summary>
        /// Without a first state, nothing is entered and Active is not set; the result only reports
        /// whether a current state already exists. Otherwise the first state is entered with itself
        /// as its previous state.
        /// </summary>
        public bool Start()
        {
            if (mFirstState == null)
            {
                return CurrentState != null;
            }

            CurrentState = mFirstState;
            CurrentState.Initialize(this, CurrentState);
            AddStatus(EStateMachineStatus.Active);
            return CurrentState != null;
        }

        public void Stop()
        {
            if (CurrentState != null)
            {
                CurrentState.End();
            }

            RemoveStatus(EStateMachineStatus.Active);
        }

        public void Pause()
        {
            CurrentState.Pause();
            AddStatus(EStateMachineStatus.Paused);
        }

        public void Resume()
        {
            CurrentState.Resume();
            RemoveStatus(EStateMachineStatus.Paused);
        }

        /// <summary>
        /// Calls Reset on each state registered through AddState and on each dependency of its
        /// transitions, then points back at the first state without entering it.
        /// </summary>
        public void Reset()
        {
            for (int i = mStates.Count, j = 0; j < i; j++)
            {
                State state = mStates[j];
                state.Reset();

                List<StateTransition> transitions = state.GetTransitions();

                if (transitions == null)
                {
                    continue;
                }

                for (int k = transitions.Count, l = 0; l < k; l++)
                {
                    List<StateTransitionDependency> dependencies = transitions[l].GetDependencies();

                    if (dependencies == null)
                    {
                        continue;
                    }

                    for (int m = dependencies.Count, n = 0; n < m; n++)
                    {
                        dependencies[n].Reset();
                    }
                }
            }

            CurrentState = mFirstState;
        }

        public void AddState(State aAddedState, bool aIsFirstState = false)
        {
            // A duplicate is ignored before the first-state flag is read, so re-adding a
            // registered state cannot make it first. Among new states flagged as first, the last
            // one wins.
            if (mStates.Contains(aAddedState))
            {
                return;
            }

            mStates.Add(aAddedState);

            if (aIsFirstState)
            {
                mFirstState = aAddedState;
            }
        }

        /// <summary>
        /// The outgoing state's dependencies are torn down and its Exit runs before the incoming
        /// state's dependencies are set up and its Enter runs.
        /// </summary>
        public void ChangeState(State aNewState, State aPreviousState = null)
        {
            if (aPreviousState == null)
            {
                aPreviousState = CurrentState;
            }

            CurrentState.End();
            CurrentState = aNewState;
            CurrentState.Initialize(this, aPreviousState);
        }

        private bool VerifyTransitions(State aState)
        {
            // Ancestors are checked first, so a matching parent transition takes precedence over
            // the state's own. Within one list, transitions are tried in the order they were
            // added.
            if (aState.ParentState != null)
            {
                if (VerifyTransitions(aState.ParentState))
                {
                    return true;
                }
            }

            List<StateTransition> allTransitions = aState.GetTransitions();

            if (allTransitions == null)
            {
                return false;
            }

            for (int i = allTransitions.Count, j = 0; j < i; j++)
            {
                StateTransition transition = allTransitions[j];

                if (!transition.VerifyDependencies())
                {
                    continue;
                }

                // ChangeState ends the current state; one that refuses the change is not ended and
                // goes on, and true is returned so no other transition is tried this frame.
                if (CurrentState.CanChangeState(transition))
                {
                    ChangeState(transition.TargetState, CurrentState);
                }

                return true;
            }

            return false;
        }

        public void AddStatus(EStateMachineStatus aStatus)
        {
            mActiveStatuses |= aStatus;
        }

        public void SetStatus(EStateMachineStatus aStatuses)
        {
            // Replaces every flag at once, unlike AddStatus and RemoveStatus.
            mActiveStatuses = aStatuses;
        }

        public void RemoveStatus(EStateMachineStatus aStatus)
        {
            mActiveStatuses &= ~aStatus;
        }

        public bool HasStatus(EStateMachineStatus aStatus)
        {
            // All requested bits must be set: with only Active set, HasStatus(Active | Paused) is
            // false, since 1 & 3 is 1, not 3.
            return (mActiveStatuses & aStatus) == aStatus;
        }

        public string GetTrailString()
        {
            return mStatesTrail;
        }
    }
}
