using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///Dependency for Logical NOT using a composite pattern.
    ///</summary>
    public class ST_NOT_Dependency : StateTransitionDependency 
    {
        public StateTransitionDependency Dependency;

    	/// <summary>
    	/// Verify, Initialize and Uninitialize all require a non-null child.
    	/// </summary>
    	public ST_NOT_Dependency (StateTransitionDependency aDependency) 
        {
            Dependency = aDependency;
        }
    	
        public override bool Verify()
        {
            // Like the other composites, Reset is forwarded to the child through this wrapper.
            return !Dependency.Verify();
        }

        public override void Reset()
        {
            base.Reset();

            Dependency.Reset();
        }

    	public override void Initialize (StateMachineGraph aStateMachineGraph)
    	{
    		base.Initialize (aStateMachineGraph);

            Dependency.Initialize(aStateMachineGraph);
    	}

    	public override void Uninitialize ()
    	{
    		base.Uninitialize ();

            Dependency.Uninitialize();
    	}
    }
}
