using System.IO;
using BelmeZa;

/// <summary>
/// A record kept in its own file of the device's data folder, through the profile manager's quick
/// saves: the file holds the record's version, then what SaveData wrote. Load reads it back through
/// LoadData; a missing file calls OnFileNotFound and a file that cannot be read OnFileReadError (both
/// reset the data unless a subclass does otherwise).
/// </summary>
public abstract class AbstractLocalDataStream
{
    /// <summary>
    /// The quick-save registry the file is registered with; a new ProfileManager brings a new one.
    /// </summary>
    private SaveMethodQuick mRegistry;

    public abstract void Destroy();

    protected abstract string GetFileName();

    protected abstract int GetSaveVersion();

    protected abstract void LoadData(BinaryReader aReader, int aVersion);

    protected abstract void SaveData(BinaryWriter aWriter);

    protected abstract void ResetData();

    protected virtual void OnFileNotFound()
    {
        ResetData();
    }

    protected virtual void OnFileReadError(ELoadResult aLoadResult)
    {
        ResetData();
    }

    public ELoadResult Load()
    {
        if (!Register())
        {
            OnFileReadError(ELoadResult.ReadWriteInstanceNull);
            return ELoadResult.ReadWriteInstanceNull;
        }

        ELoadResult result = mRegistry.LoadDataFromFile(GetFileName(), false);
        switch (result)
        {
            case ELoadResult.Success:
                break;
            case ELoadResult.FileNotFound:
                OnFileNotFound();
                break;
            default:
                OnFileReadError(result);
                break;
        }
        return result;
    }

    public ESaveResult Save()
    {
        if (!Register())
        {
            return ESaveResult.ReadWriteInstanceNull;
        }
        return mRegistry.SaveDataToFile(GetFileName(), false);
    }

    /// <summary>
    /// Deletes the file; the data in memory is left as it is.
    /// </summary>
    public EDeleteResult Delete()
    {
        if (!Register())
        {
            return EDeleteResult.ReadWriteInstanceNull;
        }
        return mRegistry.DeleteFile(GetFileName(), false);
    }

    /// <summary>
    /// Where the file is on the device (empty before a ProfileManager has started).
    /// </summary>
    public string FilePath
    {
        get
        {
            return Register()
                ? ProfileManager.Instance.Persistent + "/" + GetFileName() + mRegistry.GetSuffixQuick + ProfileManager.Instance.m_ExtensionFile
                : string.Empty;
        }
    }

    /// <summary>
    /// Unregisters the file and destroys the stream.
    /// </summary>
    public void Close()
    {
        if (mRegistry != null && mRegistry == ProfileManager.InstanceQuick)
        {
            mRegistry.Unregister(GetFileName(), false);
        }
        mRegistry = null;
        Destroy();
    }

    /// <summary>
    /// False when no ProfileManager has started, so there is no file system to use.
    /// </summary>
    private bool Register()
    {
        SaveMethodQuick registry = ProfileManager.InstanceQuick;
        if (registry == null)
        {
            return false;
        }
        if (mRegistry != registry)
        {
            mRegistry = registry;
            mRegistry.Register(GetFileName(), LoadData, SaveData, ResetData, GetSaveVersion(), false, false);
        }
        return true;
    }
}
