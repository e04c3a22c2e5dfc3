/*
 * Provides descriptors for the attendant prefab, its death effect and two MovieClipAsset
 * animations, all from Prefabs/Crowd/Attendant, plus the name of the crowd asset bundle. Each
 * RData getter creates a new instance on every call; the bundle name is returned as a plain
 * constant.
 */
using BelmeZa;
using UnityEngine;

public class CrowdResourcesProvider : MonoBehaviour
{
    #region Constants

    private const string BasePath = "Prefabs/Crowd/Attendant";

    #region Prefabs
    private const string PrefabName = "Attendant";
    private const string CrowdDieVFXName = "vfx_crowd_die";
    #endregion

    #region Movie Clip
    private const string MovieClipResourceName = "crowd";
    private const string StreakerMovieClipResourceName = "nudiejudy";
    #endregion

    #region AssetBundle
    /// <summary>
    /// Holds the same text as MovieClipResourceName, but it is a separate constant, so changing one
    /// leaves the other as it is.
    /// </summary>
    private const string AssetBundleName = "crowd";
    #endregion
    #endregion

    #region Public methods

    #region Prefabs
    public RData GetAttendantPrefab()
    {
        return new RData(BasePath, PrefabName, typeof(GameObject));
    }

    public RData GetCrowdDieVFXResource()
    {
        return new RData(BasePath, CrowdDieVFXName, typeof(GameObject));
    }
    #endregion

    #region Movie Clip
    public RData GetMovieClipResource()
    {
        return new RData(BasePath, MovieClipResourceName, typeof(MovieClipAsset));
    }

    public RData GetStreakerMovieClipResource()
    {
        return new RData(BasePath, StreakerMovieClipResourceName, typeof(MovieClipAsset));
    }
    #endregion

    #region AssetBundle
    public string GetAssetBundleName()
    {
        return AssetBundleName;
    }
    #endregion

    #endregion
}
