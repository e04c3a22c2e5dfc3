using BelmeZa;

/// <summary>
/// The save module. Only the user settings are here so far (TemplateManager reads the last known
/// app version from them); the save states are written elsewhere.
/// </summary>
public partial class SaveModule : MonoSingleton<SaveModule>
{
    private LocalUserSettingsStream mUserSettings;

    public LocalUserSettingsStream UserSettings
    {
        get { return mUserSettings ?? (mUserSettings = new LocalUserSettingsStream()); }
    }
}

/// <summary>
/// The user settings record kept on the device.
/// </summary>
public partial class LocalUserSettingsStream
{
    private UserSettings mSavedData = new UserSettings();

    public UserSettings SavedData
    {
        get { return mSavedData; }
        set { mSavedData = value; }
    }
}

/// <summary>
/// The settings of the user that outlive save states.
/// </summary>
public partial class UserSettings
{
    /// <summary>
    /// The app version that ran last; empty before the first run.
    /// </summary>
    public string LastKnownVersion = string.Empty;
}
