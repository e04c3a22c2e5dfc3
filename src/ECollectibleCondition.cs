/*
 * Collectible conditions: None at zero, then Used, Mint and Signed.
 */
using UnityEngine;

public enum ECollectibleCondition
{
    None,
    Used,
    Mint,
    Signed
}
