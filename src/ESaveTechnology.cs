using UnityEngine;

/// <summary>
/// Different technology for saving data.
/// </summary>
public enum ESaveTechnology : byte
{
    /// <summary>
    /// Unknown is zero; the other values choose the serializer used for save data.
    /// </summary>
    Unknown = 0,
    JsonFullSerializer,
    BinaryFormatter,
}
