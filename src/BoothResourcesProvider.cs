/*
 * Builds RData resource descriptors (folder, asset name, asset type) for booth prefabs, booth
 * previews, booth effects and construction pieces. Folder strings are composed from BasePath with
 * the format constants, so the per-booth folders and the construction folder share one root. Seven
 * container descriptors are created once in Awake and returned by GetContainerRDataFromType, while
 * every other getter builds a new RData on each call. Reading the container properties, or calling
 * GetContainerRDataFromType, before Awake has run gives null.
 */
using BelmeZa;
using UnityEngine;

public class BoothResourcesProvider : MonoBehaviour
{
    #region Members

    #region Format

    /// <summary>
    /// Bundle name for a booth reference string; a reference string X yields "booth/X".
    /// </summary>
    private const string BundleFormat = "booth/{0}";

    #endregion

    #region Paths

    private const string BasePath = "Prefabs/Common/Convention";
    /// <summary>
    /// Placeholder 0 takes BasePath and placeholder 1 the booth reference string, so X gives
    /// Prefabs/Common/Convention/Booths/X.
    /// </summary>
    private const string BoothsFolderFormat = "{0}/Booths/{1}";
    /// <summary>
    /// Construction assets sit one level below BasePath, giving
    /// Prefabs/Common/Convention/Construction.
    /// </summary>
    private const string ConstructionFolderFormat = "{0}/Construction";

    #endregion

    #region File names

    private const string DecoAuraVfxName = "DecoAuraVfx";
    private const string BoothDamageVfxName = "BoothDamageVfx";
    private const string BoothHealthBarName = "BoothHealthBar";
    private const string GridBackgroundName = "FloorObjectGridBackground";
    private const string ProgressSliderName = "BoothProgressSlider";
    private const string ConstructionWallName = "ConstructionWall";
    private const string ConstructionRoofName = "ConstructionRoof";
    private const string RepairWallName = "RepairWall";
    #endregion

    #endregion

    #region Properties

    public RData WrayBoothRData { get; private set; }

    public RData RegularBoothRData { get; private set; }

    public RData FoodBoothRData { get; private set; }

    public RData ToiletBoothRData { get; private set; }

    public RData GarbageBoothRData { get; private set; }

    public RData VipBoothRData { get; private set; }

    public RData DecorationBoothRData { get; private set; }

    #endregion

    #region Unity events

    private void Awake()
    {
        // The container descriptors all use the Prefabs/Booth folder rather than BasePath. They
        // are assigned only here, so each property stays null until Awake runs.
        WrayBoothRData = new RData("Prefabs/Booth", "WrayBooth", typeof(GameObject));
        RegularBoothRData = new RData("Prefabs/Booth", "RegularBooth", typeof(GameObject));
        FoodBoothRData = new RData("Prefabs/Booth", "FoodBooth", typeof(GameObject));
        ToiletBoothRData = new RData("Prefabs/Booth", "ToiletBooth", typeof(GameObject));
        GarbageBoothRData = new RData("Prefabs/Booth", "GarbageBooth", typeof(GameObject));
        VipBoothRData = new RData("Prefabs/Booth", "VipBooth", typeof(GameObject));
        DecorationBoothRData = new RData("Prefabs/Booth", "DecorationBooth", typeof(GameObject));
    }
    #endregion

    #region Public methods

    public string GetBundleName(string aReferenceString)
    {
        return string.Format(BundleFormat, aReferenceString);
    }

    public string GetBoothFolderPath(string aReferenceString)
    {
        return string.Format(BoothsFolderFormat, BasePath, aReferenceString);
    }

    public string GetConstructionFolderPath()
    {
        return string.Format(ConstructionFolderFormat, BasePath);
    }

    /// <summary>
    /// The preview and the prefab for a booth have the same folder and the same asset name. They
    /// are told apart only by the requested type, Texture2D here and GameObject in
    /// GetBoothPrefabRData.
    /// </summary>
    public RData GetBoothPreviewRData(string aReferenceString)
    {
        return new RData(GetBoothFolderPath(aReferenceString), aReferenceString, typeof(Texture2D));
    }

    public RData GetBoothPrefabRData(string aReferenceString)
    {
        return new RData(GetBoothFolderPath(aReferenceString), aReferenceString, typeof(GameObject));
    }

    /// <summary>
    /// These four effect and UI getters load straight from BasePath, not from a booth subfolder.
    /// </summary>
    public RData GetDecoAuraVfxRData()
    {
        return new RData(BasePath, DecoAuraVfxName, typeof(GameObject));
    }

    public RData GetDamageVfxRData()
    {
        return new RData(BasePath, BoothDamageVfxName, typeof(GameObject));
    }

    public RData GetHealthBarRData()
    {
        return new RData(BasePath, BoothHealthBarName, typeof(GameObject));
    }

    public RData GetFloorGridBackgroundRData()
    {
        return new RData(BasePath, GridBackgroundName, typeof(GameObject));
    }

    /// <summary>
    /// The four construction getters place their assets in the folder built by
    /// GetConstructionFolderPath.
    /// </summary>
    public RData GetProgressSliderRData()
    {
        return new RData(GetConstructionFolderPath(), ProgressSliderName, typeof(GameObject));
    }

    public RData GetConstructionWallRData()
    {
        return new RData(GetConstructionFolderPath(), ConstructionWallName, typeof(GameObject));
    }

    public RData GetConstructionRoofRData()
    {
        return new RData(GetConstructionFolderPath(), ConstructionRoofName, typeof(GameObject));
    }

    public RData GetRepairWallRData()
    {
        return new RData(GetConstructionFolderPath(), RepairWallName, typeof(GameObject));
    }

    /// <summary>
    /// Returns the cached container descriptor for a booth type. Any type without a case falls to
    /// RegularBoothRData. The same instance comes back on every call, so all callers share it.
    /// </summary>
    public RData GetContainerRDataFromType(EBoothType aBoothType)
    {
        switch (aBoothType)
        {
            // Placing default first does not change matching; C# tries every case label before
            // taking default.
            default:
                return RegularBoothRData;
            case EBoothType.Food:
                return FoodBoothRData;
            case EBoothType.GarbageBin:
                return GarbageBoothRData;
            case EBoothType.Toilet:
                return ToiletBoothRData;
            case EBoothType.Vip:
                return VipBoothRData;
            case EBoothType.Decoration:
                return DecorationBoothRData;
        }
    }
    #endregion
}
