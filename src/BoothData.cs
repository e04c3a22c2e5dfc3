/*
 * Serializable booth state covering grid cell, rotation, build status, construction and repair
 * time windows, health and sales; each field is stored under a short key through fsProperty.
 */
using FullSerializer;
using System;

[Serializable]
public class BoothData
{
    [fsProperty("uid")]
    public int UniqueId;

    [fsProperty("rid")]
    public int ReferenceIdentifier;

    /// <summary>
    /// Grid coordinates are bytes, so each axis only holds 0 to 255.
    /// </summary>
    [fsProperty("x")]
    public byte GridX;

    [fsProperty("z")]
    public byte GridZ;

    [fsProperty("r")]
    public byte Rotation;

    [fsProperty("isb")]
    public bool IsBuilt;

    [fsProperty("cst")]
    public double ConstructionStartTimestamp;

    [fsProperty("cet")]
    public double ConstructionEndTimestamp;

    [fsProperty("h")]
    public float NormalizedHealth;

    [fsProperty("rst")]
    public double RepairStartTimestamp;

    [fsProperty("ret")]
    public double RepairEndTimestamp;

    [fsProperty("sal")]
    public int TotalSales;
}
