/*
 * Composite that is satisfied when any child dependency is. Verify uses List.Exists, which stops
 * at the first child that returns true and yields false for an empty list. Initialize,
 * Uninitialize and Reset reach every child in list order.
 */
using System.Collections.Generic;
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///Dependency for Logical OR using a composite pattern.
    ///</summary>
    public class ST_OR_Dependency : StateTransitionDependency
    {
        public List<StateTransitionDependency> Dependencies;

        /// <summary>
        /// The caller's list is stored, not copied, so changes to it after construction affect this
        /// composite.
        /// </summary>
        public ST_OR_Dependency(List<StateTransitionDependency> aDependencies)
        {
            Dependencies = aDependencies;
        }

        public override bool Verify()
        {
            return Dependencies.Exists(d => d.Verify());
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);

            var max = Dependencies.Count;
            for (int i = 0; i < max; ++i)
            {
                Dependencies[i].Initialize(aStateMachineGraph);
            }
        }

        public override void Uninitialize()
        {
            base.Uninitialize();

            int max = Dependencies.Count;
            for (int i = 0; i < max; ++i)
            {
                Dependencies[i].Uninitialize();
            }
        }

        public override void Reset()
        {
            int max = Dependencies.Count;
            for (int i = 0; i < max; ++i)
            {
                Dependencies[i].Reset();
            }
        }
    }
}
