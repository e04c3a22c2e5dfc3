/*
 * Transition condition for offering the fairy guy's ad. Cooldown end, cap status and last view
 * date are captured at Initialize and checked against server time in Verify, so an ad view made
 * after entry is not seen until the next Initialize.
 */
namespace allalor.conman.ai
{
    using System;
    using BelmeZa;

    public class FairyGuyAdDependency : StateTransitionDependency
    {
        private FairyGuyController mController;
        private double mCooldownEnd;
        private bool mIsCountBelowMaximum;
        private DateTime mLastViewDate;

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);

            mController = (FairyGuyController) aStateMachineGraph.Controller;
            // The cooldown is scaled by 1000 to match the millisecond timestamp: a last view at
            // 1,000,000 with a cooldown of 60 ends at 1,060,000.
            mCooldownEnd = mController.Data.LatestAdViewTimestamp + mController.Configuration.adCooldown * 1000;
            mIsCountBelowMaximum = mController.Data.AdViewCountOnLastDate < mController.Configuration.dailyAdRewardsCap;
            mLastViewDate = TimeModule.UnixEpoch.AddMilliseconds(mController.Data.LatestAdViewTimestamp).Date;
        }

        public override bool Verify()
        {
            TimeModule timeModule = MonoSingleton<TimeModule>.Instance;
            return mCooldownEnd <= timeModule.ServerTimestamp && (mIsCountBelowMaximum || mLastViewDate < timeModule.ServerTime.Date);
        }
    }
}
