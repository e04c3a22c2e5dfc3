using System;

/// <summary>
/// Define a contract for a CloudController.
/// </summary>
public interface ICloudController 
{
    /// <summary>
    /// Initialize the CloudController.
    /// </summary>
    void Initialize();

    /// <summary>
    /// Fetch all available save states from the cloud.
    /// </summary>
    void FetchSaveStates(Action<bool> aCallback);

    /// <summary>
    /// Determines if a save state is found in the cloud.
    /// </summary>
    void IsCloudSave(Action<bool, bool> aCallback);

    /// <summary>
    /// Load the save state from the cloud.
    /// </summary>
    void LoadFromCloud(int aSaveStateIndex, Action<bool, string> aCallback);

    /// <summary>
    /// Save the save state from the cloud.
    /// </summary>
    void SaveToCloud(int aSaveStateIndex, string aStringToSave, Action<bool> aCallback);

    /// <summary>
    /// Delete the save state in the cloud.
    /// </summary>
    void DeleteCloudSave(int aSaveStateIndex, Action<bool> aCallback);
}
