/*
 * Saved state of one superfan, serialized by FullSerializer under the short key in each
 * fsProperty; Timestamp holds a DateTime.ToBinary value.
 */
using FullSerializer;
using System;
[Serializable]
public class SuperfanData
{
    [fsProperty("rid")]
    public int ReferenceIdentifier;
    [fsProperty("iu")]
    public bool IsUnlocked;
    [fsProperty("r")]
    public int Rank;
    [fsProperty("t")]
    public int Tokens;
    [fsProperty("p")]
    public int Pictures;
    [fsProperty("h")]
    public int Health;
    [fsProperty("ts")]
    public long Timestamp;
    [fsProperty("tp")]
    public float TokenProgress;
    [fsProperty("hbos")]
    public bool HasBeenOnSale;
}
