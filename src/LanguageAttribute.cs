using System;
using UnityEngine;

/// <summary>
/// Gives an ELanguage value its culture code ("en-US") and the device language it matches.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LanguageAttribute : Attribute
{
    public string CultureCode { get; private set; }
    public SystemLanguage SystemLanguage { get; private set; }

    public LanguageAttribute(string aCultureCode, SystemLanguage aSystemLanguage)
    {
        CultureCode = aCultureCode;
        SystemLanguage = aSystemLanguage;
    }
}
