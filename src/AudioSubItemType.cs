/*
 * Tells whether an audio sub-item is a Clip or an Item.
 */
using UnityEngine;

public enum AudioSubItemType
{ 
    Clip,
    Item,
}
