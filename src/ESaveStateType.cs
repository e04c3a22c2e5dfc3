using UnityEngine;

/// <summary>
/// Different type of save state.
/// </summary>
public enum ESaveStateType : byte
{
    /// <summary>
    /// None.
    /// </summary>
    None = 0,

    /// <summary>
    /// A save state which is empty.
    /// </summary>
    Empty,

    /// <summary>
    /// A save state which contains some data.
    /// </summary>
    Generic
}
