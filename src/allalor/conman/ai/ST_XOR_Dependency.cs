/*
 * Composite that is satisfied when exactly one of its two children is; true with true, or false
 * with false, gives false.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///Dependency for Logical XOR using a composite pattern.
    ///</summary>
    public class ST_XOR_Dependency : StateTransitionDependency
    {
        public StateTransitionDependency Dependency1;
        public StateTransitionDependency Dependency2;

        /// <summary>
        /// Both children must be assigned to the public fields before Initialize or Verify, which
        /// use them without null checks; only Reset skips unassigned ones.
        /// </summary>
        public ST_XOR_Dependency () 
        {
        }

        public override bool Verify()
        {
            // The ^ operator evaluates both children on every call.
            return Dependency1.Verify() ^ Dependency2.Verify();
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);

            Dependency1.Initialize(aStateMachineGraph);
            Dependency2.Initialize(aStateMachineGraph);
        }

        public override void Uninitialize()
        {
            base.Uninitialize();

            Dependency1.Uninitialize();
            Dependency2.Uninitialize();
        }

        public override void Reset()
        {
            if (Dependency1 != null)
            {
                Dependency1.Reset();
            }
            if (Dependency2 != null)
            {
                Dependency2.Reset();
            }
        }
    }
}
