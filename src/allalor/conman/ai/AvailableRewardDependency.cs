/*
 * True while the controller's RewardSystem is waiting for its reward to be collected.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    public class AvailableRewardDependency : StateTransitionDependency
    {
        protected RewardSystem mRewardSystem;

    	public AvailableRewardDependency () 
        {}

    	public override void Initialize (StateMachineGraph aStateMachineGraph)
    	{
            base.Initialize(aStateMachineGraph);

            // Looked up again on every Initialize; the result may be null when the controller has
            // no RewardSystem.
            mRewardSystem = aStateMachineGraph.Controller.GetComponent<RewardSystem>();
    	}
    	
        public override bool Verify()
        {
    		// The null check makes Verify return false, rather than throw, when no RewardSystem
    		// was found.
    		return mRewardSystem != null && mRewardSystem.IsWaitingRewardCollection;
        }
    }
}
