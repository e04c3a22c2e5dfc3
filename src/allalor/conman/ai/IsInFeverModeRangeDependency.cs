using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///'Is In Fever Mode Range' dependency.
    ///Verifies if the Fever Mode is currently being used.
    ///This dependency will also check if the Host is near the CP mark.
    ///</summary>
    public class IsInFeverModeRangeDependency : StateTransitionDependency , IUpdatable
    {
        private static FeverModeController sFeverModeController;

        public IsInFeverModeRangeDependency() 
        { }

        /// <summary>
        /// mIsSatisfied is refreshed once per update rather than in Verify. When fever mode is off
        /// it stays false without measuring distance.
        /// </summary>
        public void OnUpdate()
        {
            if (!sFeverModeController.IsFeverModeActive)
            {
                mIsSatisfied = false;
                return;
            }

            // Strictly less than InterestRadius, in full 3D distance to the booth.
            mIsSatisfied = Vector3.Distance(ConventionEditorModule.Instance.WrayBooth.gameObject.transform.position, mStateMachineGraph.Controller.gameObject.transform.position) < ConventionEditorModule.Instance.WrayBooth.InterestRadius;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);

            if (sFeverModeController == null)
                sFeverModeController = BuffModule.Instance.FeverModeController;

            // Registration must be paired with Uninitialize, or the update keeps running after
            // this dependency is torn down.
            UpdateManager.Instance.Register( this );
        }

        public override void Uninitialize()
        {
            base.Uninitialize();

            // Guards against the manager already being gone during teardown.
            if( UpdateManager.IsInstantiated )
                UpdateManager.Instance.Unregister( this );
        }
    }
}
