using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///'Is Fever Mode Active' dependency.
    ///Verifies if the Fever Mode is currently being used.
    ///This dependency will NOT check if the Host is near the CP mark.
    ///</summary>
    public class IsFeverModeActiveDependency : StateTransitionDependency 
    {
        /// <summary>
        /// Static, so it is shared by every instance and resolved once by the first constructor.
        /// </summary>
        private static FeverModeController sFeverModeController;

        public IsFeverModeActiveDependency() 
        {
            if (sFeverModeController == null)
                sFeverModeController = BuffModule.Instance.FeverModeController;
        }

        /// <summary>
        /// The controller is not checked for null; BuffModule must be ready when the first instance
        /// is built.
        /// </summary>
        public override bool Verify() 
            => sFeverModeController.IsFeverModeActive;
    }
}
