/*
 * Routes camera commands from anywhere in the game to one shared SimpleRpgCameraTarget held in a
 * static field, and tracks which corners of the level editor grid the camera can see. Most
 * wrappers do nothing when CameraTarget is null, so callers need not check it. Prepare caches the
 * camera and the grid and needs CameraTarget set first. RecalculateCameraBounds fills the same
 * caches lazily, then refreshes the public viewport points and visibility flags.
 */
using UnityEngine;

public static class CameraUtil
{
    #region STATIC PROPERTIES
    /// <summary>
    /// Reads false when no camera target is set. Writes are dropped in that case, so a set followed
    /// by a get can still return false.
    /// </summary>
    static public bool CanSelectAttendees
    {
        get { return CameraTarget != null && CameraTarget.m_AllowSelection; }
        set
        {
            if (CameraTarget != null) CameraTarget.m_AllowSelection = value;
        }
    }
    #endregion


    #region STATIC VARIABLES
    /// <summary>
    /// Must be assigned before Prepare, and before RecalculateCameraBounds runs with an empty
    /// camera cache, because both dereference it without a check.
    /// </summary>
    public static SimpleRpgCameraTarget CameraTarget;
    public static Vector3 TopPointViewport;
    public static Vector3 BottomPointViewport;
    public static Vector3 LeftPointViewport;
    public static Vector3 RightPointViewport;
    
    public static bool TopPointIsInCameraView;
    public static bool BottomPointIsInCameraView;
    public static bool LeftPointIsInCameraView;
    public static bool RightPointIsInCameraView;
    
    /// <summary>
    /// Filled by Prepare or lazily by RecalculateCameraBounds, and shared by every later bounds
    /// calculation.
    /// </summary>
    private static LevelEditorGrid sLevelEditorGrid;
    
    private static Camera sSimpleCameraCamera;
    #endregion


    #region STATIC METHODS
    public static void Prepare()
    {
        sLevelEditorGrid = BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance;
        sSimpleCameraCamera = CameraTarget.m_SimpleCamera.Camera;
    }

    /// <summary>
    /// Any call that has to fill a cache returns without computing. After a cold start, the first
    /// one or two calls leave the viewport fields unchanged, and only a later call updates them.
    /// </summary>
    public static void RecalculateCameraBounds()
    {
        // The camera is cached first and the grid second, each with its own early return.
        if (sSimpleCameraCamera == null)
        {
            sSimpleCameraCamera = CameraTarget.m_SimpleCamera.Camera;
            return;
        }

        if (sLevelEditorGrid == null)
        {
            sLevelEditorGrid = BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance;
            return;
        }

        // WorldToViewportPoint maps visible points into the 0..1 range on x and y, so each grid
        // corner lands in the camera's normalized screen space.
        TopPointViewport = sSimpleCameraCamera.WorldToViewportPoint(sLevelEditorGrid.TopGridCornerPosition);
        BottomPointViewport = sSimpleCameraCamera.WorldToViewportPoint(sLevelEditorGrid.BottomGridCornerPosition);
        LeftPointViewport = sSimpleCameraCamera.WorldToViewportPoint(sLevelEditorGrid.LeftGridCornerPosition);
        RightPointViewport = sSimpleCameraCamera.WorldToViewportPoint(sLevelEditorGrid.RightGridCornerPosition);

        // Top and bottom corners are judged on y only, and left and right corners on x only. For
        // example, a top corner at viewport (1.4, 0.8) counts as in view, while one at (0.5, 1.2)
        // does not.
        TopPointIsInCameraView = TopPointViewport.y >= 0 && TopPointViewport.y <= 1;
        BottomPointIsInCameraView = BottomPointViewport.y >= 0 && BottomPointViewport.y <= 1;
        LeftPointIsInCameraView = LeftPointViewport.x >= 0 && LeftPointViewport.x <= 1;
        RightPointIsInCameraView = RightPointViewport.x >= 0 && RightPointViewport.x <= 1;
    }


    public static void EnableCameraControl()
    {
        if (CameraTarget != null) CameraTarget.EnableCameraControl();
    }

    public static void DisableCameraControl()
    {
        if (CameraTarget != null) CameraTarget.DisableCameraControl();
    }


    /// <summary>
    /// Every other TravelToPosition overload reduces its argument to a transform position and ends
    /// here. The null check covers only CameraTarget.
    /// </summary>
    public static void TravelToPosition(Vector3 aTargetPosition)
    {
        if (CameraTarget != null) CameraTarget.TravelToPosition(aTargetPosition);
    }

    public static void TravelToPosition(MonoBehaviour aTarget)
    {
        TravelToPosition(aTarget.transform.position);
    }

    public static void TravelToPosition(Component aTarget)
    {
        TravelToPosition(aTarget.transform.position);
    }

    public static void TravelToPosition(GameObject aTarget)
    {
        TravelToPosition(aTarget.transform.position);
    }


    /// <summary>
    /// Each overload passes the target's transform, and does nothing if either the camera target or
    /// the argument is null.
    /// </summary>
    public static void StartFollowing(GameObject aTarget)
    {
        if (CameraTarget != null && aTarget != null) CameraTarget.StartFollowing(aTarget.transform);
    }

    public static void StartFollowing(MonoBehaviour aTarget)
    {
        if (CameraTarget != null && aTarget != null) CameraTarget.StartFollowing(aTarget.transform);
    }

    public static void StartFollowing(Component aTarget)
    {
        if (CameraTarget != null && aTarget != null) CameraTarget.StartFollowing(aTarget.transform);
    }

    public static void StartFollowing(Transform aTarget)
    {
        if (CameraTarget != null && aTarget != null) CameraTarget.StartFollowing(aTarget);
    }


    /// <summary>
    /// The parameterless form stops following whatever is followed. The overloads below pass one
    /// specific transform.
    /// </summary>
    public static void StopFollowing()
    {
        if (CameraTarget != null) CameraTarget.StopFollowing();
    }

    public static void StopFollowing(Transform aTarget)
    {
        if (CameraTarget != null && aTarget != null) CameraTarget.StopFollowing(aTarget);
    }

    public static void StopFollowing(MonoBehaviour aTarget)
    {
        if (CameraTarget != null && aTarget != null) CameraTarget.StopFollowing(aTarget.transform);
    }

    public static void StopFollowing(GameObject aTarget)
    {
        if (CameraTarget != null && aTarget != null) CameraTarget.StopFollowing(aTarget.transform);
    }

    /// <summary>
    /// Has the same effect as setting CanSelectAttendees.
    /// </summary>
    public static void ToggleAttendeeSelection(bool newValue)
    {
        if (CameraTarget != null) CameraTarget.m_AllowSelection = newValue;
    }
    #endregion
}
