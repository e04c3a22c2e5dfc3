using BelmeZa;

/// <summary>
/// Helpers over the loaded save state.
/// </summary>
public static class SaveUtil
{
    /// <summary>
    /// A number no other object of the loaded game has (booths, tweets, event groups…); the save
    /// keeps the next one, so numbers stay unique across sessions.
    /// </summary>
    public static int GetUniqueId()
    {
        return MonoSingleton<SaveModule>.Instance.ActiveSaveState.NextUniqueId++;
    }
}
