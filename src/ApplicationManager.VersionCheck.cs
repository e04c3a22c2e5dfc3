using UnityEngine;

/// <summary>
/// Boot step: the version checker compares the app version with the game status and shows the
/// update popups when needed; the boot goes on once it has handled the state (never, for a required
/// update outside the editor).
/// </summary>
public partial class ApplicationManager
{
    public GameVersionChecker GameVersionChecker;

    partial void CheckVersion(ref bool aIsChecking)
    {
        aIsChecking = true;
        var versionState = GameVersionChecker.CheckVersion();
        Debug.Log("ApplicationManager: version " + AppVersion + " is " + versionState + ".");
        GameVersionChecker.StateHandled += OnGameVersionStateHandled;
        GameVersionChecker.HandleGameVersionState(versionState);
    }

    private void OnGameVersionStateHandled(GameVersionChecker aGameVersionChecker)
    {
        aGameVersionChecker.StateHandled -= OnGameVersionStateHandled;
        LaunchModules();
    }
}
