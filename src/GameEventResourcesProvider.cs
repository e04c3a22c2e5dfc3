/*
 * Supplies fixed RData objects for game event assets: the MarcoPolo prefab from the crowd
 * attendant folder, two VFX prefabs from Prefabs/vfx, and a movie clip named gameevents under
 * MovieClips. It also supplies the event asset bundle name. No state is kept; each call builds a
 * new RData from constants.
 */
using BelmeZa;
using UnityEngine;

public class GameEventResourcesProvider : MonoBehaviour
{
    private const string PrefabBasePath = "Prefabs/Crowd/Attendant";
    private const string MarcoPoloPrefabName = "MarcoPolo";

    private const string MovieClipBasePath = "MovieClips";
    private const string MovieClipResourceName = "gameevents";

    private const string AssetBundleName = "gameevent";

    private const string VfxBasePath = "Prefabs/vfx";
    private const string PukePuddleVfxPrefabName = "vfx_vomit_puddle";
    private const string HighlightVfxPrefabName = "ui_vfx_healing";

    public RData GetMarcoPoloPrefab()
    {
        return new RData(PrefabBasePath, MarcoPoloPrefabName, typeof(GameObject));
    }

    public RData GetPukePuddleVfxPrefab()
    {
        return new RData(VfxBasePath, PukePuddleVfxPrefabName, typeof(GameObject));
    }

    public RData GetHighlightVfx()
    {
        return new RData(VfxBasePath, HighlightVfxPrefabName, typeof(GameObject));
    }

    public RData GetMovieClipResource()
    {
        return new RData(MovieClipBasePath, MovieClipResourceName, typeof(MovieClipAsset));
    }

    /// <summary>
    /// Returns the bare name "gameevent" with no folder prefix.
    /// </summary>
    public string GetAssetBundleName()
    {
        return AssetBundleName;
    }
}
