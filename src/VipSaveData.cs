using System;
using FullSerializer;

/// <summary>
/// A hired VIP: its template, its contract times (milliseconds since the Unix epoch) and the booth
/// it stands at. The fsProperty keys are the names stored in save data.
/// </summary>
[Serializable]
public class VipSaveData
{
    [fsProperty("rid")]
    public int ReferenceIdentifier;

    [fsProperty("hts")]
    public double HiredTimestamp;

    [fsProperty("ets")]
    public double ExpirationTimestamp;

    [fsProperty("buid")]
    public int BoothUniqueId;
}
