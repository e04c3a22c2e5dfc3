/*
 * Asks the attendant's StateSystem whether it currently has the status fixed at construction.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///Transition condition if attendant has the given type of status
    ///</summary>
    public class AttendantHasStatusDependency : StateTransitionDependency 
    {
        private StateSystem mTargetStateSystem;
        private readonly GameEnums.EStatus mTargetStatus;

    	public AttendantHasStatusDependency (GameEnums.EStatus aTargetStatus) 
        {
            mTargetStatus = aTargetStatus;
    	}

    	public override void Initialize (StateMachineGraph aStateMachineGraph)
    	{
    		base.Initialize (aStateMachineGraph);

            // The StateSystem is fetched only once, and this class has no Reset override that
            // clears it. The direct cast throws InvalidCastException if the graph's controller is
            // not an AttendantController.
            if (!mTargetStateSystem)
            {
                var controller = (AttendantController) mStateMachineGraph.Controller;
                mTargetStateSystem = controller.StateSystem;
            }
    	}
    	
    	public override bool Verify ()
    	{
            return mTargetStateSystem.HasStatus(mTargetStatus);
    	}
    }
}
