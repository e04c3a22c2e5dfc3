/*
 * Starts the character wandering the convention with the walk animation on entry; both fairy guy
 * states inherit this entry behaviour.
 */
using UnityEngine;

namespace allalor.conman.ai
{
	public class VirtualWanderState : State
	{
		public override void Execute() {}
		protected override void Exit() {}

		protected override void Enter()
		{
			this.mStateMachineGraph.Controller.ConventionMover.Wander();
			this.mStateMachineGraph.Controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
		}
	}
}
