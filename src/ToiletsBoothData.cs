/*
 * Toilets booth record that adds an overflow flag and the overflow progress.
 */
using FullSerializer;
using System;

[Serializable]
public class ToiletsBoothData : BoothData
{
    [fsProperty("iso")]
    public bool IsOverflowing;

    [fsProperty("op")]
    public double OverflowProgress;
}
