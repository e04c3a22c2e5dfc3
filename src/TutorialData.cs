#region

using FullSerializer;

#endregion

/// <summary>
/// Storage option for tutorial data
/// </summary>
[System.Serializable]
public class TutorialData
{
    /// <summary>
    /// Tutorial ReferenceId
    /// </summary>
    [fsProperty("rid")]
    public int ReferenceIdentifier;

    /// <summary>
    /// Complete indicator
    /// </summary>
    [fsProperty("isc")]
    public bool IsComplete;
}
