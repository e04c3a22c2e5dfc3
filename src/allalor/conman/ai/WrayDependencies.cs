/*
 * Two latched transition conditions on the buff module's fever mode: one trips when fever mode
 * activates, the other when it ends.
 */
namespace allalor.conman.ai
{
    using BelmeZa;

    public class FeverModeEndTriggerDependency : StateTransitionDependency
    {
        public override bool Verify()
        {
            return base.Verify();
        }

        /// <summary>
        /// Each Initialize clears the latch and subscribes. The handler sets the latch and
        /// unsubscribes itself, so only the first event after Initialize counts.
        /// </summary>
        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            MonoSingleton<BuffModule>.Instance.FeverModeController.FeverModeDeactivated += OnFeverModeEndedHander;
        }

        private void OnFeverModeEndedHander()
        {
            mIsSatisfied = true;
            MonoSingleton<BuffModule>.Instance.FeverModeController.FeverModeDeactivated -= OnFeverModeEndedHander;
        }
    }

    public class FeverModeTriggerDependency : StateTransitionDependency
    {
        public override bool Verify()
        {
            return base.Verify();
        }

        /// <summary>
        /// Follows the same one-shot pattern as the end trigger, listening to activation instead.
        /// </summary>
        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            MonoSingleton<BuffModule>.Instance.FeverModeController.FeverModeActivated += OnWrayFeverMode;
        }

        private void OnWrayFeverMode()
        {
            mIsSatisfied = true;
            MonoSingleton<BuffModule>.Instance.FeverModeController.FeverModeActivated -= OnWrayFeverMode;
        }
    }
}
