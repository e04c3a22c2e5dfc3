/*
 * Returns descriptors for the critter prefab and its MovieClipAsset, both under Prefabs/critters.
 * The two differ in asset name and requested type, and every call builds a new RData.
 */
using BelmeZa;
using UnityEngine;

public class CritterResourcesProvider : MonoBehaviour
{
    #region Constants

    private const string BasePath = "Prefabs/critters";

    #region Movie Clip
    
    private const string MovieClipResourceName = "critters";

    #endregion

    #region Prefabs
    private const string PrefabName = "Critter";
    #endregion
    #endregion

    #region Public methods

    #region Prefabs
    public RData GetCritterPrefab()
    {
        return new RData(BasePath, PrefabName, typeof(GameObject));
    }
    #endregion

    #region Movie Clip
    public RData GetMovieClipResource()
    {
        return new RData(BasePath, MovieClipResourceName, typeof(MovieClipAsset));
    }
    #endregion

    #endregion
}
