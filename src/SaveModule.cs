using System;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.conman.save.configuration;
using Snowstorm.Serialization.Json;
using UnityEngine;
using InventoryTemplate = com.garrarel.conman.inventory.configuration.InventoryConfiguration;

/// <summary>
/// The save slots and the user settings. The slots are read from the device's data folder at the
/// OpenSaveStates loading step; one slot is selected and loaded into ActiveSaveState, which the
/// modules fill when it is written (SaveStateSaving) and read when it is loaded (SaveStateLoading,
/// then SaveStateLoaded). Writing waits while the save process is paused (from a load until the
/// convention is ready, and while a tutorial or popup asks) and happens at most once per
/// configured interval unless asked for at once. Every savesBeforeBackup saves, or on the next
/// save after ForceBackupNextSave, the slot is also copied to the oldest of its backups, from which
/// an unreadable slot is loaded.
/// </summary>
public partial class SaveModule : MonoSingleton<SaveModule>
{
    private LocalUserSettingsStream mUserSettings;

    public LocalUserSettingsStream UserSettings
    {
        get { return mUserSettings ?? (mUserSettings = new LocalUserSettingsStream()); }
    }

    public event Action<GenericSaveState> SaveStateLoading;
    public event Action<GenericSaveState> SaveStateLoaded;
    public event Action<GenericSaveState> SaveStateSaving;
    public event Action SaveStateUnloaded;

    private readonly List<LocalSaveStateStream> mSaveStateStreams = new List<LocalSaveStateStream>();
    private int mSelectedSaveStateIndex = -1;
    private bool mIsSaveProcessPaused = true;
    private bool mIsSavePending;
    private bool mIsBackupForced;
    private float mLastSaveTime = float.NegativeInfinity;

    public GenericSaveState ActiveSaveState { get; private set; }

    /// <summary>
    /// True when the loaded slot had no game yet and starts from the templates' starting state.
    /// </summary>
    public bool IsNewSaveState { get; private set; }

    public bool IsSaveStateLoaded { get; private set; }

    /// <summary>
    /// The Saves template, or its defaults before the templates are loaded.
    /// </summary>
    public SaveConfiguration Configuration
    {
        get { return MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<SaveConfiguration>() ?? new SaveConfiguration(); }
    }

    #region Slots

    /// <summary>
    /// Reads every slot from the device's data folder, then calls back.
    /// </summary>
    public void ReadSaveStatesFromCurrentPlatform(Action aCallback)
    {
        int savesCount = Configuration.savesCount;
        for (int index = 0; index < savesCount; index++)
        {
            if (index != mSelectedSaveStateIndex || !IsSaveStateLoaded)
            {
                GetSaveStateStream(index).Load();
            }
        }
        Debug.Log("SaveModule: " + savesCount + " save slots read from " + Application.persistentDataPath + ".");
        aCallback();
    }

    /// <summary>
    /// What the slot holds on the device: a GenericSaveState, an EmptySaveState or an
    /// UnreadableSaveState. Once the loaded game is written, its slot gives ActiveSaveState.
    /// </summary>
    public AbstractSaveState GetSaveState(int aSaveStateIndex)
    {
        return GetSaveStateStream(aSaveStateIndex).State;
    }

    /// <summary>
    /// Makes the slot the one to load and save; a game loaded from another slot is unloaded.
    /// </summary>
    public void SelectSaveState(int aSaveStateIndex)
    {
        if (aSaveStateIndex != mSelectedSaveStateIndex)
        {
            UnloadSaveState();
        }
        mSelectedSaveStateIndex = aSaveStateIndex;
    }

    /// <summary>
    /// Loads the slot into ActiveSaveState. An empty slot starts a new game from the templates; an
    /// unreadable one is loaded from its newest readable backup, else a new game starts and the
    /// unreadable file is kept beside the slot.
    /// </summary>
    public void LoadSaveState(int aSaveStateIndex)
    {
        SelectSaveState(aSaveStateIndex);
        UnloadSaveState();

        LocalSaveStateStream stream = GetSaveStateStream(aSaveStateIndex);
        stream.Load();
        AbstractSaveState saveState = stream.State;
        if (saveState is UnreadableSaveState)
        {
            Debug.LogError("SaveModule: save state " + aSaveStateIndex + " is unreadable (" + ((UnreadableSaveState)saveState).IssueType + "); loading its backup.");
            saveState = ReadNewestBackup(aSaveStateIndex);
        }

        if (saveState is UnreadableSaveState)
        {
            KeepUnreadableFile(stream);
        }

        IsNewSaveState = !(saveState is GenericSaveState);
        GenericSaveState activeSaveState = IsNewSaveState ? CreateNewSaveState() : (GenericSaveState)saveState;

        mIsSaveProcessPaused = true;
        mIsSavePending = false;
        ActiveSaveState = activeSaveState;
        SaveStateLoading.Raise(activeSaveState);
        IsSaveStateLoaded = true;
        Debug.Log("SaveModule: slot " + aSaveStateIndex + " loaded (" + (IsNewSaveState ? "a new game" : "the saved game") + ").");
        SaveStateLoaded.Raise(activeSaveState);
    }

    public void DeleteSaveState(int aSaveStateIndex)
    {
        if (aSaveStateIndex == mSelectedSaveStateIndex)
        {
            UnloadSaveState();
        }
        LocalSaveStateStream stream = GetSaveStateStream(aSaveStateIndex);
        stream.Delete();
        stream.State = new EmptySaveState();
        for (int backupIndex = 0; backupIndex < Configuration.concurrentBackups; backupIndex++)
        {
            WithBackupStream(aSaveStateIndex, backupIndex, backup => backup.Delete());
        }
    }

    public void ClearSaveStates()
    {
        for (int index = 0; index < Configuration.savesCount; index++)
        {
            DeleteSaveState(index);
        }
    }

    /// <summary>
    /// Writes a save state given as JSON (an export of the Saves template, or a cloud save) into
    /// the slot. Text that is not a save state leaves the slot as it was.
    /// </summary>
    public void InjectSaveState(int aSaveStateIndex, string aSaveStateJson)
    {
        GenericSaveState saveState;
        try
        {
            saveState = Json.FromJson<GenericSaveState>(aSaveStateJson);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveModule: the save state to inject could not be read (" + e.Message + ").");
            return;
        }

        if (aSaveStateIndex == mSelectedSaveStateIndex)
        {
            UnloadSaveState();
        }
        LocalSaveStateStream stream = GetSaveStateStream(aSaveStateIndex);
        stream.State = saveState;
        stream.Save();
    }

    /// <summary>
    /// Writes a file of the given size, to try the device's storage.
    /// </summary>
    public void SaveFakeState(int aBytesCount)
    {
        var stream = new DebugSaveStateStream(aBytesCount);
        stream.Save();
        stream.Close();
    }

    private LocalSaveStateStream GetSaveStateStream(int aSaveStateIndex)
    {
        while (mSaveStateStreams.Count <= aSaveStateIndex)
        {
            mSaveStateStreams.Add(null);
        }
        if (mSaveStateStreams[aSaveStateIndex] == null)
        {
            mSaveStateStreams[aSaveStateIndex] = new LocalSaveStateStream(aSaveStateIndex, -1);
            mSaveStateStreams[aSaveStateIndex].Load();
        }
        return mSaveStateStreams[aSaveStateIndex];
    }

    /// <summary>
    /// The new game: the starting currencies of the Inventory template, at level 1.
    /// </summary>
    private static GenericSaveState CreateNewSaveState()
    {
        var saveState = new GenericSaveState { UserLevel = 1 };
        InventoryTemplate inventory = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<InventoryTemplate>();
        if (inventory != null)
        {
            saveState.SoftCurrency = inventory.initialSoftCurrency;
            saveState.HardCurrency = inventory.initialHardCurrency;
        }
        return saveState;
    }

    /// <summary>
    /// Moves an unreadable slot file with no readable backup aside (same name, ".unreadable" added),
    /// so the new game written to the slot does not replace it.
    /// </summary>
    private static void KeepUnreadableFile(LocalSaveStateStream aStream)
    {
        string path = aStream.FilePath;
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Move(path, path + ".unreadable", true);
            aStream.State = new EmptySaveState();
            Debug.LogError("SaveModule: the unreadable save state is kept as " + path + ".unreadable; a new game starts.");
        }
    }

    private void UnloadSaveState()
    {
        if (!IsSaveStateLoaded)
        {
            return;
        }
        IsSaveStateLoaded = false;
        ActiveSaveState = null;
        mIsSavePending = false;
        SaveStateUnloaded.Raise();
    }

    #endregion

    #region Saving

    /// <summary>
    /// Writes the loaded game to its slot: at once when asked, else when the configured interval
    /// since the last write has passed. While the save process is paused it is written on resume.
    /// </summary>
    public void SaveCurrentState(bool aIsImmediate = false)
    {
        if (!IsSaveStateLoaded)
        {
            return;
        }
        mIsSavePending = true;
        if (aIsImmediate || Time.unscaledTime - mLastSaveTime >= Configuration.saveInterval)
        {
            WritePendingSaveState();
        }
    }

    public void PauseSaveProcess()
    {
        mIsSaveProcessPaused = true;
    }

    public void ResumeSaveProcess()
    {
        mIsSaveProcessPaused = false;
    }

    /// <summary>
    /// The next save also refreshes a backup, e.g. after a purchase.
    /// </summary>
    public void ForceBackupNextSave()
    {
        mIsBackupForced = true;
    }

    protected void Update()
    {
        if (mIsSavePending && Time.unscaledTime - mLastSaveTime >= Configuration.saveInterval)
        {
            WritePendingSaveState();
        }
    }

    /// <summary>
    /// The game's state is written before the game goes to the background or quits.
    /// </summary>
    protected void OnApplicationPause(bool aIsPaused)
    {
        if (aIsPaused)
        {
            SaveCurrentState(true);
        }
    }

    protected void OnApplicationQuit()
    {
        SaveCurrentState(true);
    }

    private void WritePendingSaveState()
    {
        if (!mIsSavePending || mIsSaveProcessPaused || !IsSaveStateLoaded)
        {
            return;
        }
        mIsSavePending = false;
        mLastSaveTime = Time.unscaledTime;

        GenericSaveState saveState = ActiveSaveState;
        SaveStateSaving.Raise(saveState);
        saveState.TotalSavesCount++;

        LocalSaveStateStream stream = GetSaveStateStream(mSelectedSaveStateIndex);
        stream.State = saveState;
        ESaveResult result = stream.Save();
        if (result != ESaveResult.Success)
        {
            Debug.LogError("SaveModule: save state " + mSelectedSaveStateIndex + " could not be written (" + result + ").");
            return;
        }

        SaveConfiguration configuration = Configuration;
        if (mIsBackupForced || (configuration.savesBeforeBackup > 0 && saveState.TotalSavesCount % configuration.savesBeforeBackup == 0))
        {
            mIsBackupForced = false;
            WriteBackup(mSelectedSaveStateIndex, saveState, configuration.concurrentBackups);
        }
    }

    #endregion

    #region Backups

    /// <summary>
    /// Overwrites the backup that is missing, unreadable or has the fewest saves.
    /// </summary>
    private void WriteBackup(int aSaveStateIndex, GenericSaveState aSaveState, int aBackupsCount)
    {
        int oldestIndex = -1;
        int oldestSavesCount = int.MaxValue;
        for (int backupIndex = 0; backupIndex < aBackupsCount; backupIndex++)
        {
            int index = backupIndex;
            WithBackupStream(aSaveStateIndex, backupIndex, backup =>
            {
                backup.Load();
                var backupState = backup.State as GenericSaveState;
                int savesCount = backupState == null ? -1 : backupState.TotalSavesCount;
                if (savesCount < oldestSavesCount)
                {
                    oldestSavesCount = savesCount;
                    oldestIndex = index;
                }
            });
        }
        if (oldestIndex >= 0)
        {
            WithBackupStream(aSaveStateIndex, oldestIndex, backup =>
            {
                backup.State = aSaveState;
                backup.Save();
            });
        }
    }

    /// <summary>
    /// The readable backup with the most saves, else an UnreadableSaveState.
    /// </summary>
    private AbstractSaveState ReadNewestBackup(int aSaveStateIndex)
    {
        GenericSaveState newest = null;
        for (int backupIndex = 0; backupIndex < Configuration.concurrentBackups; backupIndex++)
        {
            WithBackupStream(aSaveStateIndex, backupIndex, backup =>
            {
                backup.Load();
                var backupState = backup.State as GenericSaveState;
                if (backupState != null && (newest == null || backupState.TotalSavesCount > newest.TotalSavesCount))
                {
                    newest = backupState;
                }
            });
        }
        return newest ?? (AbstractSaveState)new UnreadableSaveState(ESaveGameIssueType.FileReadError);
    }

    private static void WithBackupStream(int aSaveStateIndex, int aBackupIndex, Action<LocalSaveStateStream> aAction)
    {
        var backup = new LocalSaveStateStream(aSaveStateIndex, aBackupIndex);
        aAction(backup);
        backup.Close();
    }

    #endregion

    protected override void OnDestroy()
    {
        for (int index = 0; index < mSaveStateStreams.Count; index++)
        {
            if (mSaveStateStreams[index] != null)
            {
                mSaveStateStreams[index].Close();
            }
        }
        mSaveStateStreams.Clear();
        if (mUserSettings != null)
        {
            mUserSettings.Close();
        }
        base.OnDestroy();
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
