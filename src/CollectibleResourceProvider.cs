/*
 * Supplies RData descriptors for collectible previews, effects and icons, and keeps a material
 * template for used collectibles. PreloadUsedMaterialRData is a coroutine that loads the material
 * asset and stores a copy in mUsedMaterial. GetUsedMaterial clones that copy on each call and sets
 * its emission map, so the preload must have finished before it is called.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;

public class CollectibleResourceProvider : MonoBehaviour
{
    #region Enums & Constants

    private const string CollectiblePath = "Prefabs/Collectible";
    private const string UsedMaterialName = "UsedMaterial";

    private const string MintSparkleVfxName = "MintSparkle";
    private const string SignedIconName = "SignedIcon";

    #endregion

    #region Public members

    public GameObject BreadcrumbNotificationPrefab;

    #endregion

    #region Private members

    private Material mUsedMaterial;

    #endregion

    #region Public methods

    /// <summary>
    /// Previews load from Prefabs/Rewards/Collectible, not from CollectiblePath, under the
    /// template's reference string.
    /// </summary>
    public RData GetPreviewRData(com.garrarel.conman.collectible.type.AbstractCollectible aTemplate)
    {
        return new RData("Prefabs/Rewards/Collectible", 
            aTemplate.referenceString,
            typeof(Texture2D));
    }

    /// <summary>
    /// Resolves the id through CollectibleModule's TemplateById table, then defers to the template
    /// overload.
    /// </summary>
    public RData GetPreviewRData(int aReferenceId)
    {
        com.garrarel.conman.collectible.type.AbstractCollectible lCollectible;
        MonoSingleton<CollectibleModule>.Instance.TemplateById.TryGetValue(aReferenceId, out lCollectible);

        return GetPreviewRData(lCollectible);
    }

    public Material GetUsedMaterial(Texture aTexture)
    {
        // Each call returns a new Material, so a texture set here stays out of the template and
        // out of earlier copies.
        Material lCopyMaterial = new Material(mUsedMaterial);
        lCopyMaterial.SetTexture("_EmissionMap", aTexture);

        return lCopyMaterial;
    }

    public IEnumerator PreloadUsedMaterialRData()
    {
        RData lRData = new RData(CollectiblePath, UsedMaterialName, typeof(Material));

        // Yielding the load makes the coroutine wait until target is filled before casting it.
        yield return lRData.Load();
        Material lMaterial = (Material) lRData.target;

        mUsedMaterial = new Material(lMaterial);
    }

    public RData GetMintSparkleVfxRData()
    {
        return new RData(CollectiblePath, MintSparkleVfxName, typeof(GameObject));
    }

    public RData GetSignedIconRData()
    {
        return new RData(CollectiblePath, SignedIconName, typeof(GameObject));
    }
    #endregion
}
