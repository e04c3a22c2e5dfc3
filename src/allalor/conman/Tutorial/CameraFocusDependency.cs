using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class CameraFocusDependency : TutorialDependency
    {
        public bool ZoomOnTarget;

        public float ZoomPercentage;

        public float ZoomTime;

        public ECameraFocusTargetType TargetType;

        /// <summary>
        /// These start true so Verify passes before Initialize runs.
        /// </summary>
        private bool ZoomFinished = true;

        private bool CameraTranslationFinished = true;

        private Transform mTargetTransform = null;

        protected override void Initialize()
        {
            ZoomFinished = false;
            CameraTranslationFinished = false;

            mTargetTransform = GetTargetTransformByTargetType();

            //  If target transform exists
            if (mTargetTransform)
            {
                // A troublemaker target is not followed. The camera zooms fully in, its target is
                // disabled and moved to the origin, and the step is satisfied right away.
                if (TargetType == ECameraFocusTargetType.Troublemaker)
                {
                    //  Zooms in as close as possible
                    CameraUtil.CameraTarget.m_SimpleCamera.SetDistance(CameraUtil.CameraTarget.m_SimpleCamera.MinDistance);
                    CameraUtil.CameraTarget.enabled = false;
                    //  Resets the camera target's position to the default
                    CameraUtil.CameraTarget.transform.position = Vector3.zero;
                    mIsSatisfied = true;
                    // Clearing the target makes Verify return true at once.
                    mTargetTransform = null;
                }
                else
                {
                    CameraUtil.CameraTarget.StartFollowing(mTargetTransform);
                }

                //  Handle any zooming in if zooming is enabled
                if (ZoomOnTarget)
                {
                    CameraUtil.CameraTarget.m_SimpleCamera.StartZoomingInOnTarget(ZoomPercentage, ZoomTime, OnCameraZoomFinished);
                }
            }
            else
            {
                //  store as satisfied
                CameraTranslationFinished = ZoomFinished = true;
            }
        }

        /// <summary>
        /// Determines if the camera has reached its target
        /// </summary>
        /// <returns>Indicator of whether the tutorial dependency is complete</returns>
        public override bool Verify()
        {
            //  If there is no target, mark as reached
            if (!mTargetTransform)
            {
                return true;
            }

            //  Verify if it has reached the target
            CameraTranslationFinished = Vector3.Distance(CameraUtil.CameraTarget.gameObject.transform.position, mTargetTransform.position) < 2f;

            return ZoomOnTarget ? (ZoomFinished && CameraTranslationFinished) : (CameraTranslationFinished);
        }

        /// <summary>
        /// Re-enables the camera target
        /// </summary>
        public override void Cease()
        {
            // Undoes the disabling done for a troublemaker target.
            CameraUtil.CameraTarget.enabled = (true);
        }

        /// <summary>
        /// Returns the target's transform
        /// </summary>
        /// <returns>Transform of target</returns>
        private Transform GetTargetTransformByTargetType()
        {
            switch (TargetType)
            {
                case ECameraFocusTargetType.LastLevelEditorSelectedConventionItem:
                {
                    return BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.LastSelectedObject != null ? BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.LastSelectedObject.transform : null;
                }
                case ECameraFocusTargetType.TargetAttendant:
                {
                    return BelmeZa.MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant != null ? BelmeZa.MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.transform : null;
                }
                case ECameraFocusTargetType.TargetStaff:
                {
                    return BelmeZa.MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff != null ? BelmeZa.MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.transform : null;
                }
                case ECameraFocusTargetType.Karen:
                {
                    return CrowdComponent.Instance.Karen != null ? CrowdComponent.Instance.Karen.transform : null;
                }
                case ECameraFocusTargetType.Jerry:
                {
                    return CrowdComponent.Instance.Jerry != null ? CrowdComponent.Instance.Jerry.transform : null;
                }
                case ECameraFocusTargetType.Troublemaker:
                {
                    return BelmeZa.MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTroubleMaker != null ? BelmeZa.MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTroubleMaker.transform : null;
                }
            }

            return null;
        }

        /// <summary>
        /// Called when the camera has reached it's target transform
        /// </summary>
        /// <param name="reachedTarget">target that the camera is following</param>
        private void OnCameraReachedTarget(Transform reachedTarget)
        {
            CameraTranslationFinished = true;
        }

        /// <summary>
        /// Called when the camera's target is changed
        /// </summary>
        /// <param name="changedTarget">The new target</param>
        private void OnCameraTargetChanged(Transform changedTarget)
        {
        }

        /// <summary>
        /// Called when the camera zoom finishes
        /// </summary>
        private void OnCameraZoomFinished()
        {
            ZoomFinished = true;
        }
    }
}
