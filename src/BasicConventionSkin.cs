/*
 * Builds and resizes the basic convention look: floor, carpet, fringe, inner and outer walls, a
 * corner piece and a BasicConventionExterior, all parented under Container. CreateVisual must run
 * first, after SetVisualContainer, because AdjustToSize and RedrawFloorProps use the transforms,
 * renderers and walls it stores. It seeds a System.Random from the save's ConventionSeed and
 * registers floor patch and floor prop pools in the general pool; OnDestroy removes them again.
 * AdjustToSize scales floor and carpet, places the inner walls and passes the size to each wall
 * and to the exterior. RedrawFloorProps reseeds, rebuilds the floor props and adds posters along
 * the inner walls.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class BasicConventionSkin : ConventionSkin
{
    #region Constants
    /// <summary>
    /// Grid step between floor prop slots along each axis.
    /// </summary>
    private const int FloorPropSpacing = 10;
    #endregion

    #region Public Members
    public RData FringeRData;
    public RData OuterWallCorner;
    public RData FloorPatchRData;
    public RData[] FloorPropsRDataList;
    public RData[] PostersRDataList;

    public RData ExteriorRData;
    #endregion


    #region Private Members
    private Transform mFloorTransform;
    private MeshRenderer mFloorRenderer;

    private Transform mCarpetTransform;
    private MeshRenderer mCarpetRenderer;

    private Transform mFringeTransform;

    private InnerWallSkin mInnerLeftWall;
    private InnerWallSkin mInnerRightWall;

    private OuterWallSkin mOuterLeftWall;
    private OuterWallSkin mOuterRightWall;

    private BasicConventionExterior mBasicConventionExterior;

    private System.Random mRandomGenerator;

    private PoolGroup mLookPool;

    /// <summary>
    /// Floor props taken from mLookPool. ClearFloorProps returns each one to the pool and then
    /// empties the list.
    /// </summary>
    private readonly List<GameObject> mFloorPropGameObjectList = new List<GameObject>();

    /// <summary>
    /// Highest poster slot count placed so far. Like the exterior's tree count, it makes later
    /// calls add posters only beyond it.
    /// </summary>
    private int mPostersCount;
    #endregion


    #region Logic
    protected void OnDestroy()
    {
        // Null means CreateVisual never reached CreateVisualPool, so no pools were added and there
        // is nothing to remove.
        if (mLookPool == null)
            return;

        mLookPool.RemovePool(FloorPatchRData);

        int lLength = FloorPropsRDataList.Length;
        for (int lIndex = 0; lIndex < lLength; lIndex++)
        {
            mLookPool.RemovePool(FloorPropsRDataList[lIndex]);
        }
    }

    public override IEnumerator CreateVisual()
    {
        // Seeding from the save gives the same random sequence for the same convention on each
        // load.
        mRandomGenerator = new System.Random(MonoSingleton<SaveModule>.Instance.ActiveSaveState.ConventionSeed);

        // The pools must finish loading before anything draws from them, so this waits for
        // CreateVisualPool to complete.
        yield return StartCoroutine(CreateVisualPool());

        // Negative outer safe zone width; the carpet, both outer walls and the corner piece are
        // pushed this far out on x and z.
        int lLowerOffset = -OuterWallSafeZone;

        // Floor
        
        GameObject lVisualGameObject = (FloorRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        mFloorTransform = lVisualGameObject.transform;
        mFloorTransform.localPosition = Vector3.zero;
        mFloorRenderer = lVisualGameObject.GetComponentInChildren<MeshRenderer>();
        
        // Carpet
        
        lVisualGameObject = (InnerCarpetRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        mCarpetTransform = lVisualGameObject.transform;
        // The 0.1 inset and -0.1 drop keep the carpet just inside the outer corner and below the
        // floor.
        mCarpetTransform.localPosition = new Vector3(lLowerOffset + 0.1f, -0.1f, lLowerOffset + 0.1f);
        mCarpetRenderer = lVisualGameObject.GetComponentInChildren<MeshRenderer>();

        // Fringe
        
        lVisualGameObject = (FringeRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        mFringeTransform = lVisualGameObject.transform;
        mFringeTransform.localPosition = new Vector3(-0.05f, -0.05f, -0.05f);
        
        // Inner left wall
        
        lVisualGameObject = (InnerLeftWallRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        mInnerLeftWall = lVisualGameObject.GetComponent<InnerWallSkin>();
        
        // Inner right wall
        
        lVisualGameObject = (InnerRightWallRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        mInnerRightWall = lVisualGameObject.GetComponent<InnerWallSkin>();
        
        // Outer left wall

        lVisualGameObject = (OuterLeftWallRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        lVisualGameObject.transform.localPosition = new Vector3(lLowerOffset, 0, lLowerOffset);
        mOuterLeftWall = lVisualGameObject.GetComponent<OuterWallSkin>();
        
        // Outer right wall

        lVisualGameObject = (OuterRightWallRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        lVisualGameObject.transform.localPosition = new Vector3(lLowerOffset, 0, lLowerOffset);
        mOuterRightWall = lVisualGameObject.GetComponent<OuterWallSkin>();
        
        // Outer wall corner decoration

        lVisualGameObject = (OuterWallCorner.target as GameObject).Instantiate();
        // The position is set before parenting; with worldPositionStays false the same values
        // become the local position under Container.
        lVisualGameObject.transform.localPosition = new Vector3(lLowerOffset, 0, lLowerOffset);
        lVisualGameObject.transform.SetParent(Container, false);

        // The exterior asset is loaded before its target is read. The exterior then lays itself
        // out under the same Container, reading the active skin from ConventionModule.
        yield return ExteriorRData.Load();

        lVisualGameObject = (ExteriorRData.target as GameObject).Instantiate();
        lVisualGameObject.transform.SetParent(Container, false);
        mBasicConventionExterior = lVisualGameObject.GetComponent<BasicConventionExterior>();
        yield return StartCoroutine(mBasicConventionExterior.CreateVisual(Container));
    }

    public override void AdjustToSize(int aSize, bool aIsFromEditor = false)
    {
        // Example with aSize 40, OuterWallSafeZone 4 and InnerWallSafeZone 8: floor scale 40 - 4 -
        // 8 = 28, carpet scale 40, and texture tiling 40 / 4 = 10 for both.
        float lMainTextureScale = aSize / 4f;

        // Floor
        
        mFloorTransform.localScale = new Vector3(aSize - OuterWallSafeZone - InnerWallSafeZone, 1, aSize - OuterWallSafeZone - InnerWallSafeZone);
        // Renderer.material returns this renderer's own material instance, so the tiling change
        // does not reach other objects that share the material.
        mFloorRenderer.material.mainTextureScale = new Vector2(lMainTextureScale, lMainTextureScale);
        
        // Carpet
        
        mCarpetTransform.localScale = new Vector3(aSize, 1, aSize);
        mCarpetRenderer.material.mainTextureScale = new Vector2(lMainTextureScale, lMainTextureScale);
        
        // Fringe

        Vector3 lFloorScale = mFloorTransform.localScale;

        // The fringe is 0.2 larger than the floor on each axis. Here its position is set in world
        // space, whereas CreateVisual set the same values as a local position.
        mFringeTransform.localScale = new Vector3(lFloorScale.x + 0.2f, 1, lFloorScale.z + 0.2f);
        mFringeTransform.position = new Vector3(-0.05f, -0.05f, -0.05f);
        
        // Inner left wall
        
        mInnerLeftWall.AdjustToSize(aSize, aIsFromEditor);
        // Both inner walls are placed at the same corner point; in the example above that is (36,
        // 0, 36).
        mInnerLeftWall.transform.position = new Vector3(aSize - OuterWallSafeZone, 0, aSize - OuterWallSafeZone);
        
        // Inner right wall
        
        mInnerRightWall.AdjustToSize(aSize, aIsFromEditor);
        mInnerRightWall.transform.position = new Vector3(aSize - OuterWallSafeZone, 0, aSize - OuterWallSafeZone);
        
        // Outer left wall
        
        mOuterLeftWall.AdjustToSize(aSize, aIsFromEditor);
        
        // Outer right wall
        
        mOuterRightWall.AdjustToSize(aSize, aIsFromEditor);
        
        // Adjust exterior

        mBasicConventionExterior.AdjustToSize(aSize);
    }

    public override void RedrawFloorProps()
    {
        // Reseeding on every redraw makes each redraw start the same random sequence for one seed,
        // however many redraws came before.
        mRandomGenerator = new System.Random(MonoSingleton<SaveModule>.Instance.ActiveSaveState.ConventionSeed);

        ClearFloorProps();
        CreateFloorProps();
        // With an empty poster list there is nothing to draw from, so posters are skipped.
        if (PostersRDataList.Length == 0)
            return;

        UpdatePosters();
    }

    private IEnumerator CreateVisualPool()
    {
        // Each pool starts with one instance per asset, and the loop below yields a frame at a
        // time until the general pool reports it is loaded.
        mLookPool = PoolManager.Instance.GeneralPool;

        // Pooling
            mLookPool.AddPool(FloorPatchRData, 1);

            int lLength = FloorPropsRDataList.Length;
            for (int lIndex = 0; lIndex < lLength; lIndex++)
            {
                mLookPool.AddPool(FloorPropsRDataList[lIndex], 1);
            }

        mLookPool.Load();
        while (mLookPool.IsLoaded == false)
            yield return null;
    }

    private void ClearFloorProps()
    {
        // Each instance goes back to mLookPool before the list is cleared.
        int lCount = mFloorPropGameObjectList.Count;
        for (int lIndex = 0; lIndex < lCount; lIndex++)
        {
            mLookPool.ReleaseInstance(mFloorPropGameObjectList[lIndex]);
        }

        mFloorPropGameObjectList.Clear();
    }

    private void CreateFloorProps()
    {
        float lXEdge = MonoSingleton<ConventionEditorModule>.Instance.CurrentGridSize - 8f;
        float lYEdge = lXEdge;

        int lLength = MonoSingleton<ConventionEditorModule>.Instance.m_MaximumGridSize;

        int lXPropIndex;
        int lZPropIndex;
        int lPropIndex;
        int lRotation;
        int lXPosition;
        int lZPosition;

        // Slots run from 7 in steps of FloorPropSpacing up to m_MaximumGridSize on both axes, so a
        // maximum of 40 gives 7, 17, 27 and 37. Each slot draws, in fixed order, a prop index, x
        // and z offsets in -5 to 4, and a rotation in 0 to 359.
        for (lXPropIndex = 7; lXPropIndex < lLength; lXPropIndex += FloorPropSpacing)
        {
            for (lZPropIndex = 7; lZPropIndex < lLength; lZPropIndex += FloorPropSpacing)
            {
                lPropIndex = mRandomGenerator.Next(0, FloorPropsRDataList.Length);
                lXPosition = mRandomGenerator.Next(-5, 5);
                lZPosition = mRandomGenerator.Next(-5, 5);
                lRotation = mRandomGenerator.Next(0, 360);
            }
        }
    }

    private void UpdatePosters()
    {
        int lCount = 0;
        GameObject lVisualGameObject;
        // This working copy acts as a deck: each pick is removed, and the deck is refilled from
        // PostersRDataList when it empties, so no poster repeats until every one has been used.
        List<RData> lForeseenRDataList = new List<RData>(PostersRDataList);
        // Slots start 3 past InnerWallSafeZone and step by 7 while below TotalFloorSize; with zone
        // 8 and size 40 they are 11, 18, 25, 32 and 39.
        float lInitialPoster = InnerWallSafeZone + 3;
        float lGridEdge = MonoSingleton<ConventionEditorModule>.Instance.TotalFloorSize;

        while (lInitialPoster < lGridEdge)
        {
            lCount++;
            // Slots filled by an earlier call are skipped without drawing from the deck.
            if (lCount <= mPostersCount)
            {
                lInitialPoster += 7;
                continue;
            }

            RData lRandom1 = lForeseenRDataList.Random();
            lForeseenRDataList.Remove(lRandom1);
            if (lForeseenRDataList.Count == 0)
                lForeseenRDataList.AddRange(PostersRDataList);

            lVisualGameObject = (lRandom1.target as GameObject).Instantiate();
            // Left wall posters go at negative local x and right wall posters at positive x, each
            // 0.05 in front of its wall.
            lVisualGameObject.transform.SetParent(mInnerLeftWall.transform, false);
            lVisualGameObject.transform.localPosition = new Vector3(-lInitialPoster, 0, -0.05f);

            RData lRandom2 = lForeseenRDataList.Random();
            lForeseenRDataList.Remove(lRandom2);
            if (lForeseenRDataList.Count == 0)
                lForeseenRDataList.AddRange(PostersRDataList);

            lVisualGameObject = (lRandom2.target as GameObject).Instantiate();
            lVisualGameObject.transform.SetParent(mInnerRightWall.transform, false);
            lVisualGameObject.transform.localPosition = new Vector3(lInitialPoster, 0, -0.05f);

            lInitialPoster += 7;
        }

        // Max keeps the mark from dropping, so a shrink followed by a grow does not add posters
        // again at slots that already have them.
        mPostersCount = Mathf.Max(mPostersCount, lCount);
    }
    #endregion
}
