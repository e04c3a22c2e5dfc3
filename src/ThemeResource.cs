using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset of a convention theme: the scale applied to its fireworks and the resource paths of its
/// firework effects.
/// </summary>
public class ThemeResource : ScriptableObject
{
    /// <summary>
    /// Scale factor of the firework effects shown in this theme.
    /// </summary>
    public float FireworkRatio = 1f;

    /// <summary>
    /// The firework (pyrotechnics) effects; each path is a format string that the firework point
    /// number fills ("{0}").
    /// </summary>
    public ResourcePathList Pynotechnie = new ResourcePathList();

    [Serializable]
    public class ResourcePathList
    {
        public List<string> Resources = new List<string>();
    }
}
