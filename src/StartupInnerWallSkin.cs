/*
 * Sizes the startup convention's inner wall: two stretched content strips and a safe zone box
 * along the wall. The bottom and top materials are static, so the first AdjustToSize call on any
 * instance creates them, and every instance then shares and retiles the same pair.
 * GetSafeZoneDepth falls back to 8 when the editor module does not exist.
 */
using BelmeZa;
using UnityEngine;

/// <summary>
/// A inner wall skin for the startup convention.
/// </summary>
public class StartupInnerWallSkin : InnerWallSkin
{
    #region Private Static Members
    private static Material mBottomWallMaterial;
    private static Material mTopWallMaterial;
    #endregion


    #region Public Members
    public Transform ScaledContentA;
    public MeshRenderer ScaledContentARenderer;

    public Transform ScaledContentB;
    public MeshRenderer ScaledContentBRenderer;

    public Material ReferenceBottomWallMaterial;
    public Material ReferenceTopWallMaterial;
    #endregion


    #region Private Members
    /// <summary>
    /// Makes each instance hand the shared materials to its own renderers only once.
    /// </summary>
    private bool mIsMaterialAssigned;
    #endregion


    #region IWallSkin Implementation
    public override void AdjustToSize(int aSize, bool aIsFromEditor = false)
    {
        if (mBottomWallMaterial == null)
        {
            mBottomWallMaterial = new Material(ReferenceBottomWallMaterial);
            mTopWallMaterial = new Material(ReferenceTopWallMaterial);
        }

        if (mIsMaterialAssigned == false)
        {
            mIsMaterialAssigned = true;
            ScaledContentARenderer.material = mBottomWallMaterial;
            ScaledContentBRenderer.material = mTopWallMaterial;
        }

        // Example: aSize 39 gives lSize 40, bottom tiling 10 and top tiling about 6.67; both
        // strips are stretched to 40 and moved to x 0.
        float lSize = aSize + 1;
        mBottomWallMaterial.mainTextureScale = new Vector2(lSize / 4, 1);
        mTopWallMaterial.mainTextureScale = new Vector2(lSize / 6, 1);

        Vector3 lTempVector3 = ScaledContentA.localScale;
        ScaledContentA.localScale = new Vector3(lSize, lTempVector3.y, lTempVector3.z);
        lTempVector3 = ScaledContentA.localPosition;
        ScaledContentA.localPosition = new Vector3(0, lTempVector3.y, lTempVector3.z);

        lTempVector3 = ScaledContentB.localScale;
        ScaledContentB.localScale = new Vector3(lSize, lTempVector3.y, lTempVector3.z);
        lTempVector3 = ScaledContentB.localPosition;
        ScaledContentB.localPosition = new Vector3(0, lTempVector3.y, lTempVector3.z);

        // The box lies along one side of the wall, centered at x -lSize/2 for the left wall and
        // +lSize/2 for the right. Its depth is shortened by 0.1 and centered at -depth/2 on z, so
        // it spans from the wall into negative z; depth 8 gives size 7.9 and center -3.95.
        int lOffset = IsLeftWall ? -1 : 1;
        int lDepth = GetSafeZoneDepth();
        lTempVector3 = SafeZone.size;
        SafeZone.size = new Vector3(lSize, lTempVector3.y, lDepth - 0.1f);
        lTempVector3 = SafeZone.center;
        SafeZone.center = new Vector3(lOffset * lSize / 2, lTempVector3.y, -(lDepth - 0.1f) / 2);
    }

    /// <summary>
    /// The center moves with the new depth so the box still starts at the wall.
    /// </summary>
    public override void ApplySafeZone(int aDepth)
    {
        Vector3 lTempVector3 = SafeZone.size;
        // This keeps the length along the wall set by AdjustToSize and changes only the depth.
        SafeZone.size = new Vector3(lTempVector3.x, lTempVector3.y, aDepth - 0.1f);
        lTempVector3 = SafeZone.center;
        SafeZone.center = new Vector3(lTempVector3.x, lTempVector3.y, -(aDepth - 0.1f) / 2);
    }
    #endregion

    private static int GetSafeZoneDepth()
    {
        return MonoSingleton<ConventionEditorModule>.IsInstantiated == false ? 8 : MonoSingleton<ConventionEditorModule>.Instance.InnerSafeZoneDepth;
    }
}
