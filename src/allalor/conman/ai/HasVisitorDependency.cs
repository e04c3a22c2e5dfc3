/*
 * True while the controller's VisitorsSystem lists at least one visitor.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    public class HasVisitorDependency : StateTransitionDependency 
    {
        private VisitorsSystem mVisitorSystem;
    	public HasVisitorDependency () 
        {}

    	public override void Initialize(StateMachineGraph aStateMachineGraph)
    	{
    		base.Initialize(aStateMachineGraph);

    		// Fetched again on each Initialize; the controller must carry a VisitorsSystem,
    		// because Verify does not check for null.
    		mVisitorSystem = mStateMachineGraph.Controller.GetComponent<VisitorsSystem>();
    	}
    	
        public override bool Verify()
        {
    		return mVisitorSystem.VisitorList.Count > 0;
        }
    }
}
