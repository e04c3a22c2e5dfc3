using System.IO;
using BelmeZa;
using OptimizedSerialization;

/// <summary>
/// The user settings' file in the device's data folder, apart from the save slots. It is read when
/// SaveModule first hands it out; a missing or unreadable file gives the defaults.
/// </summary>
public partial class LocalUserSettingsStream : AbstractLocalDataStream
{
    private const string SaveFileName = "UserSettings";
    private const int SaveVersion = 1;

    public LocalUserSettingsStream()
    {
        Load();
    }

    public void UpdateLastKnownVersion(string aVersion)
    {
        SavedData.LastKnownVersion = aVersion;
    }

    public void UpdateCloudSyncing(bool aIsCloudSyncing)
    {
        SavedData.IsCloudSyncing = aIsCloudSyncing;
    }

    /// <summary>
    /// Back to the defaults, on the device too.
    /// </summary>
    public void ClearUserSettings()
    {
        ResetData();
        Save();
    }

    public override void Destroy()
    {
    }

    protected override string GetFileName()
    {
        return SaveFileName;
    }

    protected override int GetSaveVersion()
    {
        return SaveVersion;
    }

    protected override void LoadData(BinaryReader aReader, int aVersion)
    {
        var settings = new UserSettings();
        if (aVersion == SaveVersion)
        {
            OptzSerializer<float>.Read(aReader, out settings.MusicVolume);
            OptzSerializer<float>.Read(aReader, out settings.SfxVolume);
            OptzSerializer<string>.Read(aReader, out settings.LastKnownVersion);
            OptzSerializer<int>.Read(aReader, out settings.LatestWhatsNewEntryVersion);
            OptzSerializer<bool>.Read(aReader, out settings.IsNotifications);
            OptzSerializer<bool>.Read(aReader, out settings.IsCloudSyncing);
        }
        SavedData = settings;
    }

    protected override void SaveData(BinaryWriter aWriter)
    {
        OptzSerializer<float>.Write(aWriter, SavedData.MusicVolume);
        OptzSerializer<float>.Write(aWriter, SavedData.SfxVolume);
        OptzSerializer<string>.Write(aWriter, SavedData.LastKnownVersion);
        OptzSerializer<int>.Write(aWriter, SavedData.LatestWhatsNewEntryVersion);
        OptzSerializer<bool>.Write(aWriter, SavedData.IsNotifications);
        OptzSerializer<bool>.Write(aWriter, SavedData.IsCloudSyncing);
    }

    protected override void ResetData()
    {
        SavedData = new UserSettings();
    }
}

public partial class UserSettings
{
    public float MusicVolume = 1f;

    public float SfxVolume = 1f;

    /// <summary>
    /// The newest "What's New" entry the player has seen; 0 before the first.
    /// </summary>
    public int LatestWhatsNewEntryVersion;

    /// <summary>
    /// Whether device reminders may be scheduled.
    /// </summary>
    public bool IsNotifications = true;

    /// <summary>
    /// Whether the game is kept in the cloud (CloudManager reads it at start).
    /// </summary>
    public bool IsCloudSyncing = true;
}
