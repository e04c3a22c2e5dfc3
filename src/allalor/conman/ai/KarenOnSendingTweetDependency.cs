using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace allalor.conman.ai
{
	/// <summary>
	/// Karen is sending a tweet
	/// </summary>
	public class KarenOnSendingTweetDependency : StateTransitionDependency
	{
		public KarenOnSendingTweetDependency()
		{
			//do nothing
		}
		
		public override void Initialize(StateMachineGraph aStateMachineGraph)
		{
			base.Initialize(aStateMachineGraph);
			mKarenController = (KarenController)mStateMachineGraph.Controller;
			mKarenController.GivingTip += OnSendingTip;
		}
		
		/// <summary>
		/// Detaches the handler added in Initialize, so a later GivingTip on the same controller
		/// no longer marks this dependency satisfied.
		/// </summary>
		public override void Uninitialize()
		{
			mKarenController.GivingTip -= OnSendingTip;
		}
		
		private void OnSendingTip()
		{
			// Only ever set to true here; nothing shown resets it, so one tip raised satisfies the
			// transition from then on.
			mIsSatisfied = true;
		}
		
		private KarenController mKarenController;
	}
}
