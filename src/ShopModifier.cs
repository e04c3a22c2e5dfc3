/*
 * Serializable holder for a list of ItemModifier entries, exposed as a public field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization.Formatters;
using BelmeZa.Core;
using UnityEngine;

#region StarterPackModel
[Serializable]
public class ShopModifier
{
    public List<ItemModifier> modifier;
}
#endregion
