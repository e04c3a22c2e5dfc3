using System;
using System.IO;
using BelmeZa;
using OptimizedSerialization;
using Snowstorm.Serialization.Json;

/// <summary>
/// One save slot's file (or one backup of it) in the device's data folder: version 1 holds the save
/// state as JSON (GenericSaveState_DirectConverter's format). After Load, State is the game read, an
/// EmptySaveState when there is no file, or an UnreadableSaveState.
/// </summary>
public class LocalSaveStateStream : AbstractLocalDataStream
{
    private const string SaveFileNamePrefix = "SaveState";
    private const string BackupFileNameInfix = "_Backup";
    private const int SaveVersion = 1;

    private readonly string mFileName;

    public AbstractSaveState State { get; set; }

    /// <param name="aBackupIndex">-1 for the slot itself, else which of its backups.</param>
    public LocalSaveStateStream(int aSaveStateIndex, int aBackupIndex)
    {
        mFileName = SaveFileNamePrefix + aSaveStateIndex + (aBackupIndex < 0 ? string.Empty : BackupFileNameInfix + aBackupIndex);
        State = new EmptySaveState();
    }

    public override void Destroy()
    {
        State = null;
    }

    protected override string GetFileName()
    {
        return mFileName;
    }

    protected override int GetSaveVersion()
    {
        return SaveVersion;
    }

    protected override void LoadData(BinaryReader aReader, int aVersion)
    {
        if (aVersion != SaveVersion)
        {
            Debug.LogError("Save state " + mFileName + " has the unknown version " + aVersion + ".");
            State = new UnreadableSaveState(ESaveGameIssueType.FileParsingError);
            return;
        }

        try
        {
            string json;
            OptzSerializer<string>.Read(aReader, out json);
            State = Json.FromJson<GenericSaveState>(json);
        }
        catch (Exception e)
        {
            Debug.LogError("Save state " + mFileName + " could not be read (" + e.Message + ").");
            State = new UnreadableSaveState(ESaveGameIssueType.FileParsingError);
        }
    }

    protected override void SaveData(BinaryWriter aWriter)
    {
        OptzSerializer<string>.Write(aWriter, Json.ToJson((GenericSaveState)State, false, true));
    }

    protected override void ResetData()
    {
        State = new EmptySaveState();
    }

    protected override void OnFileReadError(ELoadResult aLoadResult)
    {
        State = new UnreadableSaveState(ESaveGameIssueType.FileReadError);
    }
}
