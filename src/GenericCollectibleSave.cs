using System.Collections.Generic;

/// <summary>
/// The collectibles record, kept apart from the save state; written through
/// GenericCollectibleSave_DirectConverter.
/// </summary>
public class GenericCollectibleSave
{
    public List<CollectibleData> CollectibleList;
}
