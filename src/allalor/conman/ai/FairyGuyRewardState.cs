/*
 * Wanders like its base state and, on exit, clears the fairy guy's uncollected-reward flag.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class FairyGuyRewardState : VirtualWanderState
    {
        public FairyGuyRewardState() : base() {}

        protected override void Exit()
        {
            ((FairyGuyController) mStateMachineGraph.Controller).Data.UncollectedReward = false;
        }
    }
}
