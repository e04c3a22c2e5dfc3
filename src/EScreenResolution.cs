/// <summary>
/// Define the different resolution type.
/// </summary>
public enum EScreenResolution : int
{ 
    /// <summary>
    /// High Resolution
    /// </summary>
    HD,

    /// <summary>
    /// Standard Resolution.
    /// </summary>
    SD,
}
