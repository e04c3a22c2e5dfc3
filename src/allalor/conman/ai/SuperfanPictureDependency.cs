/*
 * Transition condition comparing the superfan's current picture status with a target fixed at
 * construction, so each transition on a picture status needs its own instance.
 */
namespace allalor.conman.ai
{
    public class SuperfanPictureDependency : StateTransitionDependency
    {
        public enum EPictureStatus : byte
        {
            None,
            PictureTaken,
            LastPictureTaken,
            Cooldown
        }

        private readonly EPictureStatus mTargetStatus;
        private SuperfanController mSuperfan;

        public SuperfanPictureDependency(EPictureStatus aTargetStatus)
        {
            mTargetStatus = aTargetStatus;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            mSuperfan = (SuperfanController) mStateMachineGraph.Controller;
        }

        public override bool Verify()
        {
            // This is an equality check: a PictureTaken dependency becomes false once the status
            // moves on to LastPictureTaken.
            return mSuperfan.PictureStatus == mTargetStatus;
        }
    }
}
