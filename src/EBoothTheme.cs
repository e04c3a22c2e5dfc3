/*
 * Booth themes as bytes; Exhibitor is zero and None sits at 99.
 */
using UnityEngine;

public enum EBoothTheme : byte 
{
    Exhibitor, // by default
    Fantasy,
    SciFi,
    Supers,
    Horror,
    Superfans,
    Vip,
    None = 99
}
