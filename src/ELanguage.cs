using System;
using UnityEngine;

/// <summary>
/// Defines the different languages.
/// </summary>
[Serializable]
public enum ELanguage : byte 
{
    /// <summary>
    /// Each attribute pairs a culture code with Unity's SystemLanguage, which lets the device
    /// language be matched.
    /// </summary>
    [LanguageAttribute("en-US", SystemLanguage.English)]
    English = 0,

    [LanguageAttribute("fr-FR", SystemLanguage.French)]
    French,
}
