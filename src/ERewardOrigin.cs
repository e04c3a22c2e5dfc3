using System.Linq;

/// <summary>
/// Identifies the different origins of rewards.
/// </summary>
public enum ERewardOrigin : byte 
{ 
    /// <summary>
    /// Other
    /// </summary>
    Other,

    /// <summary>
    /// Rewards coming from the in game Shop.
    /// </summary>
    Shop,
}
