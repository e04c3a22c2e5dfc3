using UnityEngine;

/// <summary>
/// Item in ConBag
/// </summary>
public enum EConBag
{
	/// <summary>
	/// Kinds of item a ConBag can hold; None is the default.
	/// </summary>
	None,
	Normal,
	Golden,
    Collectible,
    Deco,
    Superfan,
    Booth
}
