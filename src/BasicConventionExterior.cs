/*
 * Lays out the grass and road strips and two rows of palm trees outside the convention's outer
 * walls. CreateVisual runs once: it copies the materials, places the strips using the active
 * skin's OuterWallSafeZone and does a first layout. AdjustToSize then repeats that layout on each
 * resize. All sizing reads TotalFloorSize from the editor module rather than the size argument.
 * Palm trees are only added, never removed, and mPalmTreesCount records how many slots already
 * hold trees.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class BasicConventionExterior : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Length in world units of one grass or road strip mesh before scaling; each road strip sits
    /// one such length further out than the grass.
    /// </summary>
    private const float MeshesSize = 8f;
    #endregion

    #region Public Members
    public Material GrassMaterialReference;

    public Transform GrassLeftTransform;
    public MeshRenderer GrassLeftRenderer;

    public Transform GrassRightTransform;
    public MeshRenderer GrassRightRenderer;

    public Transform GrassCornerTransform;

    public Material RoadMaterialReference;

    public Transform RoadLeftTransform;
    public MeshRenderer RoadLeftRenderer;

    public Transform RoadRightTransform;
    public MeshRenderer RoadRightRenderer;

    public Transform RoadCornerTransform;

    public RData PalmTreeRData;
    public Vector3 PalmTreesStartOffset;
    public float PalmTreesDistance;
    #endregion

    #region Private Members
    private Material mGrassMaterial;
    private Material mRoadMaterial;

    private Transform mContainer;

    /// <summary>
    /// Highest number of tree slots filled so far; later layouts skip that many slots and only add
    /// trees beyond them.
    /// </summary>
    private int mPalmTreesCount;
    #endregion

    #region Logic
    public IEnumerator CreateVisual(Transform aContainer)
    {
        mContainer = aContainer;

        // Copying keeps texture scale changes off the referenced asset. Both grass strips share
        // the same copy, so they always tile alike.
        mGrassMaterial = new Material(GrassMaterialReference);
        GrassLeftRenderer.material = mGrassMaterial;
        GrassRightRenderer.material = mGrassMaterial;

        mRoadMaterial = new Material(RoadMaterialReference);
        RoadLeftRenderer.material = mRoadMaterial;
        RoadRightRenderer.material = mRoadMaterial;

        ConventionSkin lActiveSkin = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin;

        // With OuterWallSafeZone 4 the strips land at these positions: grass left (-4,0,-4), grass
        // right (-4,0,-12), road left (-12,0,-12), road right (-12,0,-20) and road corner
        // (-8,0,-8).
        GrassLeftTransform.localPosition = new Vector3(-lActiveSkin.OuterWallSafeZone, 0, -lActiveSkin.OuterWallSafeZone);
        GrassRightTransform.localPosition = new Vector3(-lActiveSkin.OuterWallSafeZone, 0, -lActiveSkin.OuterWallSafeZone - MeshesSize);
        
        GrassCornerTransform.localPosition = new Vector3(-lActiveSkin.OuterWallSafeZone, 0, -lActiveSkin.OuterWallSafeZone);

        RoadLeftTransform.localPosition = new Vector3(-lActiveSkin.OuterWallSafeZone - MeshesSize, 0, -lActiveSkin.OuterWallSafeZone - MeshesSize);
        RoadRightTransform.localPosition = new Vector3(-lActiveSkin.OuterWallSafeZone - MeshesSize, 0, -lActiveSkin.OuterWallSafeZone - MeshesSize * 2);

        RoadCornerTransform.localPosition = new Vector3(-lActiveSkin.OuterWallSafeZone * 2, 0, -lActiveSkin.OuterWallSafeZone * 2);

        UpdateOutsideGrass();
        UpdateOutsideRoad();
        UpdateOutsideTrees();

        yield break;
    }

    /// <summary>
    /// Both parameters are ignored and everything is sized from TotalFloorSize, so that value must
    /// already hold the wanted size when this runs.
    /// </summary>
    public void AdjustToSize(int aSize, bool aIsFromEditor = false)
    {
        UpdateOutsideGrass();
        UpdateOutsideRoad();
        UpdateOutsideTrees();
    }

    private void UpdateOutsideGrass()
    {
        // Tiling is set equal to the x scale, so the texture repeats grow with the stretch; with
        // TotalFloorSize 40 the scale is 40 / 8 + 1 = 6.
        float lTextureScale = MonoSingleton<ConventionEditorModule>.Instance.TotalFloorSize / MeshesSize + 1;

        mGrassMaterial.mainTextureScale = new Vector2(lTextureScale, 1);
        GrassLeftTransform.localScale = new Vector3(lTextureScale, 1, 1);
        GrassRightTransform.localScale = new Vector3(lTextureScale, 1, 1);
    }

    private void UpdateOutsideRoad()
    {
        // This is one more than the grass because the road lies further out; with TotalFloorSize
        // 40 it gives 7.
        float lTextureScale = MonoSingleton<ConventionEditorModule>.Instance.TotalFloorSize / MeshesSize + 2;

        mRoadMaterial.mainTextureScale = new Vector2(lTextureScale, 1);
        RoadLeftTransform.localScale = new Vector3(lTextureScale, 1, 1);
        RoadRightTransform.localScale = new Vector3(lTextureScale, 1, 1);
    }

    private void UpdateOutsideTrees()
    {
        int lCount = 0;
        GameObject lVisualGameObject;

        ConventionSkin lActiveSkin = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin;

        // Slots start past the safe zone and advance by PalmTreesDistance while below
        // TotalFloorSize, so PalmTreesDistance must be positive for the loop to end. With zone 4,
        // offset x 2, distance 6 and size 20, the slots are 6, 12 and 18.
        float lCurrentLoopPosition = lActiveSkin.OuterWallSafeZone + PalmTreesStartOffset.x;

        while (lCurrentLoopPosition < MonoSingleton<ConventionEditorModule>.Instance.TotalFloorSize)
        {
            lCount++;

            // A slot already filled by an earlier call is skipped, but the position still
            // advances.
            if (lCount <= mPalmTreesCount)
            {
                lCurrentLoopPosition += PalmTreesDistance;
                continue;
            }

            // Each new slot gets two trees: one along the x axis at z = offset.z - zone, and one
            // along the z axis at x = offset.x - zone.
            lVisualGameObject = (PalmTreeRData.target as GameObject).Instantiate();
            lVisualGameObject.transform.SetParent(mContainer, false);
            // The position is set after parenting, so it is in world space.
            lVisualGameObject.transform.position = new Vector3(lCurrentLoopPosition, 0, PalmTreesStartOffset.z - lActiveSkin.OuterWallSafeZone);

            lVisualGameObject = (PalmTreeRData.target as GameObject).Instantiate();
            lVisualGameObject.transform.SetParent(mContainer, false);
            lVisualGameObject.transform.position = new Vector3(PalmTreesStartOffset.x - lActiveSkin.OuterWallSafeZone, 0, lCurrentLoopPosition);

            lCurrentLoopPosition += PalmTreesDistance;
        }

        // Max stops the mark from dropping when the floor is smaller, so a later grow does not add
        // trees again at slots that already have them.
        mPalmTreesCount = Mathf.Max(mPalmTreesCount, lCount);
    }
    #endregion
}
