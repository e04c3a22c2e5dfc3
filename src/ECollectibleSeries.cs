/*
 * Collectible series names, with None at zero as the default.
 */
using UnityEngine;

public enum ECollectibleSeries
{
    None,
    BobbleHead,
    Spectrum,
    JackMoore,
    TradingCard,
    Headshot
}
