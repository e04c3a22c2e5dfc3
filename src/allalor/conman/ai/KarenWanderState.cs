/*
 * Sets the controller wandering the convention with the walk animation, and does nothing per frame
 * or on exit.
 */
using UnityEngine;

namespace allalor.conman.ai
{
	public class KarenWanderState : State
	{
		public override void Execute() {}

		protected override void Enter()
		{
			this.mStateMachineGraph.Controller.ConventionMover.Wander();
			mStateMachineGraph.Controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
		}
		protected override void Exit() {}
	}
}
