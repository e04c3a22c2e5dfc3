using System;
using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// A collectible the player has: how many of it per condition (index = ECollectibleCondition) and
/// whether the loot shop offered it already. The fsProperty keys are the names stored in save data.
/// </summary>
[Serializable]
public class CollectibleData
{
    [fsProperty("rid")]
    public int ReferenceId;

    [fsProperty("apc")]
    public List<int> AmountPerCondition;

    [fsProperty("hbos")]
    public bool HasBeenOnSale;
}
