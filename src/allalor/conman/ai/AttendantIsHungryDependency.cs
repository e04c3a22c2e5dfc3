/*
 * Reports the attendant's BodyMonitor.IsHungry flag, with the monitor cached during Initialize.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///'Is Hungry' dependency for attendants.
    ///</summary>
    public class AttendantIsHungryDependency : StateTransitionDependency 
    {
    	private BodyMonitor bodyMonitor;
    	public AttendantIsHungryDependency () 
        {}
    	
        public override bool Verify ()
        {
    		return bodyMonitor.IsHungry;
    	}

        public override void Initialize (StateMachineGraph aStateMachineGraph)
    	{
    		base.Initialize (aStateMachineGraph);

            // Looked up only when unset; Reset clears it so the next Initialize fetches it again.
            // The cast throws if the controller is not an AttendantController.
            if (!bodyMonitor)
            {
    			bodyMonitor = ((AttendantController) mStateMachineGraph.Controller).BodyMonitor;
            }
    	}

        public override void Reset()
        {
            bodyMonitor = null;
        }
    }
}
