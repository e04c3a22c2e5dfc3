/// <summary>
/// Identifies the different potential body types for attendants.
/// </summary>
public enum EBodyType : byte
{
    /// <summary>
    /// Unknown is zero, so an uninitialized body type reads as Unknown.
    /// </summary>
    Unknown = 0,
    Small,
    Medium,
    Large
}
