/*
 * Reports the attendant's BodyMonitor.IsStarving flag, with the monitor cached during Initialize.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///'Is Starving' dependency for attendants.
    ///</summary>
    public class AttendantIsStarvingDependency : StateTransitionDependency 
    {
    	private BodyMonitor mBody;
    	public AttendantIsStarvingDependency () 
        {}
    	
        public override bool Verify ()
        {
    	    return mBody.IsStarving;
    	}

        public override void Initialize (StateMachineGraph aStateMachineGraph)
    	{
    		base.Initialize (aStateMachineGraph);

            // Looked up only when unset; Reset clears it so the next Initialize fetches it again.
            // The cast throws if the controller is not an AttendantController.
            if (!mBody)
            {
    			mBody = ((AttendantController) mStateMachineGraph.Controller).BodyMonitor;
    	    }
    	}

        public override void Reset()
        {
            mBody = null;
        }
    }
}
