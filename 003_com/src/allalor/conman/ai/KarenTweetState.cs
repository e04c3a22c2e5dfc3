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
			mKarenController.RewardSystem.AddCollectableReward(mKarenController.CollectableLootList, OnRewardBubbleCollected);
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
			// The tip dialog opens before the optional callback runs, and the state becomes ready
			// to end only after both.
			mKarenController.LaunchTipDialog();
			if (mKarenController.GiveTipCallback != null)
			{
				mKarenController.GiveTipCallback();
			}
			
			IsStateReadyToEnd = true;
		}
		
		private KarenController mKarenController;
	}
}
