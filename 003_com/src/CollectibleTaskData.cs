using System;

/// <summary>
/// A collectible task kept in the save (GenericSaveState.CollectibleTaskList). No game code fills it
/// yet, so it holds nothing.
/// </summary>
[Serializable]
public class CollectibleTaskData
{
}
