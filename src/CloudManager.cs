using System;
using BelmeZa;

/// <summary>
/// Keeps the game in the cloud through a cloud controller: the GameSparks one while cloud saving is
/// on, else NoCloudController, whose requests do nothing and succeed. Whether cloud saving is on is
/// a user setting; a temporary shutdown turns it off for this session only.
/// </summary>
public class CloudManager : MonoSingleton<CloudManager>
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private readonly ICloudController mGameSparksController = new GameSparksCloudController();
    private readonly ICloudController mNoCloudController = new NoCloudController();

    private bool? mIsCloudSavingEnabled;

    /// <summary>
    /// The user setting, read when first asked for (the save module starts after this manager).
    /// </summary>
    public bool IsCloudSavingEnabled
    {
        get
        {
            if (!mIsCloudSavingEnabled.HasValue)
            {
                mIsCloudSavingEnabled = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.IsCloudSyncing;
            }
            return mIsCloudSavingEnabled.Value;
        }
        private set { mIsCloudSavingEnabled = value; }
    }

    /// <summary>
    /// Cloud saving is off until the next session, whatever the user setting says.
    /// </summary>
    public bool IsTemporaryShutDown { get; private set; }

    /// <summary>
    /// When the game last reached the cloud (milliseconds since the Unix epoch); 0 when unknown.
    /// </summary>
    public double LastSuccessfulSaveTimestamp { get; set; }

    private ICloudController Controller
    {
        get { return IsCloudSavingEnabled && !IsTemporaryShutDown ? mGameSparksController : mNoCloudController; }
    }

    protected override void Init()
    {
        mGameSparksController.Initialize();
        mNoCloudController.Initialize();
    }

    public void EnableCloudSave()
    {
        IsCloudSavingEnabled = true;
    }

    /// <param name="aIsTemporary">Off for this session only; the setting stays as it is.</param>
    public void DisableCloudSave(bool aIsTemporary = false)
    {
        if (aIsTemporary)
        {
            IsTemporaryShutDown = true;
        }
        else
        {
            IsCloudSavingEnabled = false;
        }
    }

    public void FetchSaveStates(Action<bool> aCallback)
    {
        Controller.FetchSaveStates(aCallback);
    }

    /// <summary>
    /// Calls back with whether the check succeeded and whether the cloud holds save states.
    /// </summary>
    public void IsCloudSave(Action<bool, bool> aCallback)
    {
        Controller.IsCloudSave(aCallback);
    }

    /// <summary>
    /// Calls back with the slot's cloud text: the save state JSON, then ";;;" and the collectibles
    /// JSON; empty when the cloud has none.
    /// </summary>
    public void LoadFromCloud(int aSaveStateIndex, Action<bool, string> aCallback)
    {
        Controller.LoadFromCloud(aSaveStateIndex, aCallback);
    }

    /// <summary>
    /// Uploads the text to the slot in the cloud now.
    /// </summary>
    public void ForceSaveToCloud(int aSaveStateIndex, string aCloudString, Action<bool> aCallback)
    {
        ICloudController controller = Controller;
        controller.SaveToCloud(aSaveStateIndex, aCloudString, aIsSuccess =>
        {
            if (aIsSuccess && controller == mGameSparksController)
            {
                LastSuccessfulSaveTimestamp = (DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
            }
            aCallback(aIsSuccess);
        });
    }
}
