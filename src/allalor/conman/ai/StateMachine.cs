/*
 * Unity component that drives a StateMachineGraph from the update manager. SetGraph must come
 * before StartBehaviour, which registers for updates only if the graph started. StopBehaviour,
 * also run on destroy, unregisters and stops the graph only while the machine is active.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    using BelmeZa;

    public class StateMachine : MonoBehaviour, IUpdatable
    {
        public StateMachineGraph Graph { get; private set; }
        private bool mIsStateMachineActive;

        private ConventionModule mConventionModule;

        private void OnDestroy()
        {
            StopBehaviour();
        }

        private void Awake()
        {
            mConventionModule = MonoSingleton<ConventionModule>.Instance;
        }

        public void SetGraph(StateMachineGraph aGraph)
        {
            Graph = aGraph;
        }

        public void OnUpdate()
        {
            // A paused convention skips the whole graph update without touching the graph's own
            // Paused status.
            if (!mConventionModule.IsConventionPaused)
            {
                Graph.Update();
            }
        }

        public void StartBehaviour()
        {
            mIsStateMachineActive = Graph.Start();

            if (mIsStateMachineActive)
            {
                MonoSingleton<UpdateManager>.Instance.Register(this);
            }
        }

        public void StopBehaviour()
        {
            if (!mIsStateMachineActive)
            {
                return;
            }

            // During teardown the update manager may no longer exist, so unregistering is skipped
            // then.
            if (MonoSingleton<UpdateManager>.IsInstantiated)
            {
                MonoSingleton<UpdateManager>.Instance.Unregister(this);
            }

            Graph.Stop();
            mIsStateMachineActive = false;
        }

        public void Pause()
        {
            if (Graph.HasStatus(StateMachineGraph.EStateMachineStatus.Active))
            {
                Graph.Pause();
            }
        }

        /// <summary>
        /// Resume acts only on a graph that is both active and paused, so a second call or a call
        /// without Pause does nothing.
        /// </summary>
        public void Resume()
        {
            if (!Graph.HasStatus(StateMachineGraph.EStateMachineStatus.Active))
            {
                return;
            }
            if (Graph.HasStatus(StateMachineGraph.EStateMachineStatus.Paused))
            {
                Graph.Resume();
            }
        }
    }
}
