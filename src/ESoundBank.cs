/*
 * Sound banks as bytes: Music at zero, Sfx, VoiceOverEN and VoiceOverFR.
 */
using UnityEngine;

public enum ESoundBank : byte
{
    Music = 0,
    Sfx,
    VoiceOverEN,
    VoiceOverFR,
}
