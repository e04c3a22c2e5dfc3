using UnityEngine;

/// <summary>
/// Specify how to decide the clip to play from the list of inner audio event.
/// </summary>
public enum AudioPickSubItemMode
{
    /// <summary>
    /// ouput nothing
    /// </summary>
    Disabled,
    /// <summary>
    /// picks an item entirely randomly: the same item can play again immediately after.
    /// </summary>
    Random,
    /// <summary>
    /// randomly picks an item, but prevent picking the same item twice if other items are available
    /// </summary>
    RandomNotSameTwice,
    /// <summary>
    /// picks each item in the list in the order they are defined, loops back to the start after the last item.
    /// </summary>
    Sequence,
    /// <summary>
    /// picks each item in the list in the order they are defined, but the first one is chosen randomly.
    /// </summary>
    SequenceWithRandomStart,
    /// <summary>
    /// plays all items in the list at the same time.
    /// </summary>
    AllSimultaneously,
    /// <summary>
    /// plays two items in the list at the same time, randomly picked, prevents picking the same item twice.
    /// </summary>
    TwoSimultaneously,
    /// <summary>
    /// this mode is used to loop a sequence of item within another sequence
    /// The first item is picked, along with all other items which have none sequence index
    /// then all the item with index 1
    /// until the max sequence index that was found earlier, and it starts again with the firt item.
    /// </summary>
    StartLoopSequenceWithFirst,
    /// <summary>
    /// randomly picks an item (event or clip) between Odds items at one time and Evens items at the next time (…), prevents picking the same item twice
    /// </summary>
    RandomNotSameTwiceOddsEvens,
}
