/*
 * Collectible rarity levels: None at zero, then Common, Rare and Legendary.
 */
using UnityEngine;

public enum ECollectibleRarity
{
    None,
    Common,
    Rare,
    Legendary
}
