/*
 * Plays the spawn-out animation and removes the character from the convention when it ends,
 * without stopping the state machine graph.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class MarcoPoloLeaveConventionState : State
    {
        public override void Execute() {}
        protected override void Exit() {}

        protected override void Enter()
        {
			this.mStateMachineGraph.Controller.AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, this.mStateMachineGraph.Controller.RemoveFromConvention);
        }
    }
}
