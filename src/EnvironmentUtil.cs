using UnityEngine;

/// <summary>
/// Tells which kind of build runs: a debug build (cheats and configuration overrides allowed), the
/// editor, or a production build for the stores.
/// </summary>
public static class EnvironmentUtil
{
    public static bool IsDebugEnvironment
    {
        get { return Debug.isDebugBuild; }
    }

    public static bool IsEditorEnvironment
    {
        get { return Application.isEditor; }
    }

    public static bool IsProductionEnvironment
    {
        get { return !Debug.isDebugBuild; }
    }

    /// <summary>
    /// A production build running on a device, as the players have it.
    /// </summary>
    public static bool IsLiveEnvironment
    {
        get { return IsProductionEnvironment && !IsEditorEnvironment; }
    }
}
