/*
 * Shows a reward bubble over Karen and waits; collecting it launches the tip dialog and lets the
 * state end.
 */
using UnityEngine;

namespace allalor.conman.ai
{
	public class KarenGiveTipState : State
	{
		private KarenController mKarenController;

		public override void Execute() {}
		protected override void Exit() {}


		protected override void Enter()
		{
			this.IsWaitingForForcedExit = true;
			// Reset on each entry so an earlier collection cannot end the state early.
			this.IsStateReadyToEnd = false;
			this.mKarenController = (KarenController)mStateMachineGraph.Controller;
			this.mKarenController.DisplayRewardBubble(OnRewardBubbleCollected);
		}

		private void OnRewardBubbleCollected()
		{
			this.mKarenController.LaunchTipDialog();
			this.IsStateReadyToEnd = true;
		}
	}
}
