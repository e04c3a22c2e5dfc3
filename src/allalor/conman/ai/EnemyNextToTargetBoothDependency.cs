/*
 * Transition condition that holds while the enemy is closer than MinimumDistance to its group's
 * target booth. It does not measure in Verify: it registers with the update manager on Initialize,
 * recomputes the flag each update and unregisters on Uninitialize.
 */
using UnityEngine;

namespace allalor.conman.ai
{
	using BelmeZa;

	public class EnemyNextToTargetBoothDependency : StateTransitionDependency, IUpdatable
	{
		public float MinimumDistance;
		private EnemyController controller;

		public override bool Verify()
		{
			return mIsSatisfied;
		}

		public void OnUpdate()
		{
			if (controller == null || controller.Group == null || controller.Group.TargetBooth == null)
			{
				mIsSatisfied = false;
				return;
			}
			// The comparison is strict: with MinimumDistance 2, a distance of 1.5 satisfies it and
			// exactly 2 does not.
			mIsSatisfied = Vector3.Distance(controller.gameObject.transform.position,
								            controller.Group.TargetBooth.gameObject.transform.position
			                               ) < MinimumDistance;
		}

		public override void Initialize(StateMachineGraph aStateMachineGraph)
		{
			base.Initialize(aStateMachineGraph);
			MonoSingleton<UpdateManager>.Instance.Register(this);
			controller = mStateMachineGraph.Controller as EnemyController;
		}

		public override void Uninitialize()
		{
			base.Uninitialize();
			if(MonoSingleton<UpdateManager>.IsInstantiated)
				MonoSingleton<UpdateManager>.Instance.Unregister(this);
		}
	}
}
