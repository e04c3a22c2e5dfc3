using UnityEngine;

namespace allalor.conman.ai
{
	/// <summary>
	/// Karen waits for her reward bubble to be collected before raising the tip dialog.
	/// </summary>
	public class KarenTweetState : State
	{
		public KarenTweetState()
		{
			//do nothing
		}
		
		protected override void Enter()
		{
			// The state never ends on its own timing; it stays until the reward bubble callback
			// flags it ready.
			IsWaitingForForcedExit = true;
			IsStateReadyToEnd = false;
			
			mKarenController = (KarenController)mStateMachineGraph.Controller;
			mKarenController.DisplayRewardBubble(OnRewardBubbleCollected);
		}

		/// <summary>
		/// Execute
		/// </summary>
		public override void Execute()
		{
			//do nothing
		}
		
		protected override void Exit()
		{
			//do nothing
		}
		
		private void OnRewardBubbleCollected()
		{
			// LaunchTipDialog opens the tip dialog and then runs the optional tip callback, and the
			// state becomes ready to end only after both.
			mKarenController.LaunchTipDialog();
			
			IsStateReadyToEnd = true;
		}
		
		private KarenController mKarenController;
	}
}
