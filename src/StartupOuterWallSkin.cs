/*
 * Sizes the startup convention's outer wall: two wall strips with a door gap between them, plus a
 * door, a window and a safe zone box. The wall material is static and shared by both strips of
 * every outer wall instance; the first call creates it. Lengths run along local z, toward positive
 * z for the left wall and negative z for the right.
 */
using BelmeZa;
using UnityEngine;

/// <summary>
/// A skin for the startup convention's outside wall skins.
/// </summary>
public class StartupOuterWallSkin : OuterWallSkin
{
    #region Private Static Members
    private static Material mWallMaterial;
    #endregion


    #region Public Members
    public float FarSideAddition = 1;

    public Transform ScaledContentA;
    public MeshRenderer ScaledContentARenderer;

    public Transform ScaledContentB;
    public MeshRenderer ScaledContentBRenderer;

    public Material ReferenceWallMaterial;

    public Transform DoorTransform;

    public Transform WindowTransform;

    public float DoorHoleWidth = 4;
    #endregion


    #region Private Members
    private bool mIsMaterialAssigned;
    #endregion


    #region IWallSkin Implementation
    public override void AdjustToSize(int aSize, bool aIsFromEditor = false)
    {
        if (mWallMaterial == null)
            mWallMaterial = new Material(ReferenceWallMaterial);

        if (mIsMaterialAssigned == false)
        {
            mIsMaterialAssigned = true;
            ScaledContentARenderer.material = mWallMaterial;
            ScaledContentBRenderer.material = mWallMaterial;
        }

        // Example with aSize 40, DoorHoleWidth 4 and FarSideAddition 1: strip A is 18 long, and
        // strip B is 19 long starting at 22. The door sits at 20.5 and the window at 41, each
        // multiplied by lOffset. Tiling is 18 / 4 = 4.5.
        int lOffset = !IsLeftWall ? -1 : 1;
        float lContainerSize = aSize + FarSideAddition;
        float lContentASize = (aSize - DoorHoleWidth) / 2;
        
        // Set Scrolling
        mWallMaterial.mainTextureScale = new Vector2(lContentASize / 4, 1);
        
        Vector3 lTempVector3 = ScaledContentA.localScale;
        ScaledContentA.localScale = new Vector3(lTempVector3.x, lTempVector3.y, lContentASize);
        
        lTempVector3 = ScaledContentB.localScale;
        ScaledContentB.localScale = new Vector3(lTempVector3.x, lTempVector3.y, lContentASize + FarSideAddition);

        ScaledContentB.localPosition = new Vector3(0, 0, (lContentASize + DoorHoleWidth) * lOffset);

        lTempVector3 = DoorTransform.localPosition;
        DoorTransform.localPosition = new Vector3(lTempVector3.x, lTempVector3.y, lContainerSize / 2 * lOffset);

        lTempVector3 = WindowTransform.localPosition;
        WindowTransform.localPosition = new Vector3(lTempVector3.x, lTempVector3.y, lContainerSize * lOffset);

        // This reads the same InnerSafeZoneDepth as the inner wall. The box depth runs along x
        // from the wall, centered at depth/2, and its z length is aSize signed by lOffset.
        int lDepth = GetSafeZoneDepth();

        lTempVector3 = SafeZone.size;
        SafeZone.size = new Vector3(lDepth - 0.1f, lTempVector3.y, aSize * lOffset);
        lTempVector3 = SafeZone.center;
        SafeZone.center = new Vector3(lDepth / 2f, lTempVector3.y, aSize * lOffset / 2f);
    }

    public override void ApplySafeZone(int aDepth)
    {
        Vector3 lCurrentSize = SafeZone.size;
        // Only the depth on x changes; the z length set by AdjustToSize is kept.
        SafeZone.size = new Vector3(aDepth - 0.1f, lCurrentSize.y, lCurrentSize.z);
        lCurrentSize = SafeZone.center;
        SafeZone.center = new Vector3(aDepth / 2f, lCurrentSize.y, lCurrentSize.z);
    }
    #endregion

    private static int GetSafeZoneDepth()
    {
        return MonoSingleton<ConventionEditorModule>.IsInstantiated == false ? 8 : MonoSingleton<ConventionEditorModule>.Instance.InnerSafeZoneDepth;
    }
}
