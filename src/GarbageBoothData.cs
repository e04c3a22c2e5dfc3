/*
 * Garbage booth record that adds a litter amount under the key "lq".
 */
using FullSerializer;
using System;

[Serializable]
public class GarbageBoothData : BoothData
{
    [fsProperty("lq")]
    public float LitterQuantity;
}
