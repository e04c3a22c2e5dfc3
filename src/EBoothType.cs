/*
 * Booth kinds as bytes, with None at zero as the default.
 */
using UnityEngine;

public enum EBoothType : byte 
{
    None,
    Generic,
    Food,
    GarbageBin,
    Toilet,
    Vip,
    Decoration,
    Shelf
}
