/*
 * Plays the spawn-out animation, then stops the state machine graph and removes the character from
 * the convention; subclasses can override what runs once the animation ends.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class VirtualExitState : State
    {
		public override void Execute() {}
		protected override void Exit() {}
		
        protected override void Enter()
        {
			mStateMachineGraph.Controller.AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, ExitConvention);
		}

        protected virtual void ExitConvention()
		{
			mStateMachineGraph.Stop();
			mStateMachineGraph.Controller.RemoveFromConvention();
		}
    }
}
