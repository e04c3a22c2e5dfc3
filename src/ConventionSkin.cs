/*
 * Base type for convention skins, holding the asset references and safe zone widths a skin builds
 * from. SetVisualContainer must be called before CreateVisual, because derived skins parent their
 * objects under Container.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public abstract class ConventionSkin : MonoBehaviour
{
    public RData FloorRData;
    public RData InnerCarpetRData;

    public RData InnerLeftWallRData;
    public RData InnerRightWallRData;

    public RData OuterLeftWallRData;
    public RData OuterRightWallRData;

    public int InnerWallSafeZone;
    public int OuterWallSafeZone;

    public ThemeResource Theme;

    protected Transform Container { get; private set; }

    public virtual void SetVisualContainer(Transform aTransform)
    {
        Container = aTransform;
    }

    public abstract IEnumerator CreateVisual();

    public abstract void AdjustToSize(int aSize, bool aIsFromEditor = false);

    /// <summary>
    /// Does nothing unless a skin overrides it.
    /// </summary>
    public virtual void RedrawFloorProps() { }
}
