// The start's part in the convention (stand-in for the engine's player): not the game's code. It builds in
// code what the convention's prefabs and scene would hold: blank pieces with the game's components, and
// the plain numbers a prefab's author sets (safe zones, spacings), so that the game's own code runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameBoot
{
    /// <summary>
    /// The basic skin prefab: floor and carpet (a mesh each), fringe, corner, patch, one floor prop and one
    /// poster as blanks; the four walls with the startup wall skins; the exterior with its grass, road and
    /// palm trees. Safe zones of 8 (inner, the walls' own fallback) and 2 (outer), palm trees every 8 units.
    /// </summary>
    private static void BuildSkin()
    {
        GameObject prefab = new GameObject("BasicConventionSkin");
        BasicConventionSkin skin = prefab.AddComponent<BasicConventionSkin>();
        skin.FloorRData = Piece("Floor", typeof(MeshRenderer));
        skin.InnerCarpetRData = Piece("InnerCarpet", typeof(MeshRenderer));
        skin.FringeRData = Piece("Fringe");
        skin.OuterWallCorner = Piece("OuterWallCorner");
        skin.FloorPatchRData = Piece("FloorPatch");
        skin.FloorPropsRDataList = new[] { Piece("FloorProp") };
        skin.PostersRDataList = new[] { Piece("Poster") };
        skin.InnerLeftWallRData = Wall<StartupInnerWallSkin>("InnerLeftWall", true);
        skin.InnerRightWallRData = Wall<StartupInnerWallSkin>("InnerRightWall", false);
        skin.OuterLeftWallRData = Wall<StartupOuterWallSkin>("OuterLeftWall", true);
        skin.OuterRightWallRData = Wall<StartupOuterWallSkin>("OuterRightWall", false);
        skin.InnerWallSafeZone = 8;
        skin.OuterWallSafeZone = 2;
        skin.Theme = ScriptableObject.CreateInstance<ThemeResource>();

        GameObject exteriorPrefab = new GameObject("Exterior");
        BasicConventionExterior exterior = exteriorPrefab.AddComponent<BasicConventionExterior>();
        FillBlanks(exterior, 2);
        exterior.GrassMaterialReference = BlankMaterial("Grass");
        exterior.RoadMaterialReference = BlankMaterial("Road");
        exterior.PalmTreeRData = Piece("PalmTree");
        exterior.PalmTreesDistance = 8;
        skin.ExteriorRData = Register("Prefabs/Convention/Skins/Basic", "Exterior", exteriorPrefab);
        Register("Prefabs/Convention/Skins", "BasicConventionSkin", prefab);
    }

    /// <summary>A blank piece of the skin, with the given engine components.</summary>
    private static RData Piece(string aName, params Type[] aComponents)
    {
        GameObject piece = new GameObject(aName);
        foreach (Type component in aComponents) piece.AddComponent(component);
        foreach (Renderer renderer in piece.GetComponents<Renderer>()) renderer.sharedMaterial = BlankMaterial(aName);
        return Register("Prefabs/Convention/Skins/Basic", aName, piece);
    }

    /// <summary>A wall prefab: the wall skin with its blank parts and blank reference materials.</summary>
    private static RData Wall<T>(string aName, bool aIsLeftWall) where T : Component
    {
        GameObject wall = new GameObject(aName);
        T skin = wall.AddComponent<T>();
        FillBlanks(skin, 2);
        foreach (var field in SerializedFields(skin).Where(f => f.FieldType == typeof(Material)))
            field.SetValue(skin, BlankMaterial(field.Name));
        Set(skin, "IsLeftWall", aIsLeftWall);
        // The wall's safe zone is a trigger out of the touches' way (the Ignore Raycast layer).
        BoxCollider safeZone = wall.transform.Find("SafeZone").GetComponent<BoxCollider>();
        safeZone.isTrigger = true;
        safeZone.gameObject.layer = 2;
        return Register("Prefabs/Convention/Skins/Basic", aName, wall);
    }

    private static Material BlankMaterial(string aName)
    {
        return new Material(Shader.Find("Standard")) { name = aName };
    }

    /// <summary>
    /// The game's components on the blank prefabs it loads by path, by the asset's name (the last part of
    /// its path); a prefab of another name is a blank object (art).
    /// </summary>
    private static readonly Dictionary<string, Type[]> PrefabComponents = new Dictionary<string, Type[]>
    {
        { "WrayBooth", new[] { typeof(WrayBoothController), typeof(ConventionFloorObject), typeof(Health), typeof(PointsOfInterestHandler), typeof(VisitorsSystem), typeof(Merchand), typeof(DynamicRewardSystem) } },
        { "wray_booth", new[] { typeof(WrayBoothProperties) } },
        { "WrayPrefabRData", new[] { typeof(WrayController), typeof(AnimationSystem), typeof(TweetSender) } },
        { "ConventionNotification", new[] { typeof(RectTransform), typeof(ConventionNotificationAlert) } },
        { "ExpandBtnRData", new[] { typeof(ExpansionButton) } },
        { "m_OriginalScrollItemRData", new[] { typeof(RectTransform), typeof(OriginalTweeterFeedScrollItem) } },
        { "m_ReplyScrollItemRData", new[] { typeof(RectTransform), typeof(ReplyTweeterFeedScrollItem) } },
        { "RegularBooth", new[] { typeof(BoothController), typeof(ConventionFloorObject), typeof(Health), typeof(HealthRegeneration), typeof(PointsOfInterestHandler), typeof(VisitorsSystem), typeof(Merchand), typeof(RewardSystem) } },
        { "FoodBooth", new[] { typeof(BoothController), typeof(ConventionFloorObject), typeof(Health), typeof(HealthRegeneration), typeof(PointsOfInterestHandler), typeof(VisitorsSystem), typeof(Merchand), typeof(RewardSystem) } },
        { "ToiletBooth", new[] { typeof(ToiletController), typeof(ConventionFloorObject), typeof(Health), typeof(PointsOfInterestHandler), typeof(VisitorsSystem) } },
        { "GarbageBooth", new[] { typeof(GarbageBin), typeof(ConventionFloorObject), typeof(PointsOfInterestHandler), typeof(Health), typeof(GarbageBinEffect) } },
        { "VipBooth", new[] { typeof(VipBoothController), typeof(ConventionFloorObject), typeof(Health), typeof(PointsOfInterestHandler), typeof(VisitorsSystem), typeof(QueueController), typeof(VIPSystem), typeof(Merchand), typeof(RewardSystem) } },
        { "DecorationBooth", new[] { typeof(DecorationController), typeof(ConventionFloorObject), typeof(Health) } },
        { "comic_stand", new[] { typeof(BoothProperties) } },
        { "hotdog_stand", new[] { typeof(FoodBoothProperties) } },
        { "garbage_bin", new[] { typeof(GarbageBoothProperties) } },
        { "toilets", new[] { typeof(ToiletsBoothProperties) } },
        { "potted_plant", new[] { typeof(DecorationBoothProperties) } },
        { "ConstructionWall", new[] { typeof(ConstructionWall) } },
        { "RepairWall", new[] { typeof(RepairWall) } },
        { "m_SelectionFloorArrowRdata", new[] { typeof(FloorObjectArrowScaler) } },
        { "m_ItemButtonRData", new[] { typeof(RectTransform), typeof(InventoryTrayItemView), typeof(UnityEngine.UI.Button) } },
        { "vfx_vomit_puddle", new[] { typeof(VomitController), typeof(allalor.conman.input.ClickDetector) } },
        { "HatPartyTimer", new[] { typeof(RectTransform), typeof(HatPartyTimer) } },
        { "SurpriseVip", new[] { typeof(SurpriseVipController), typeof(ConventionMover), typeof(AnimationSystem), typeof(TweetSender), typeof(BubblesSystem), typeof(SurpriseVipPulsator), typeof(allalor.conman.input.ClickDetector), typeof(RewardSystem) } },
        { "ConventionEnemy", new[] { typeof(EnemyController), typeof(allalor.conman.input.ClickDetector) } },
        { "FinalAnchorVfxRData", new[] { typeof(ParticleSystem) } },
        { "SickGuyCounter", new[] { typeof(RectTransform), typeof(SickGuyCounter) } },
        { "m_TaskAssigmentMenuItemRData", new[] { typeof(RectTransform), typeof(TaskAssigmentMenuItem) } },
        { "CollectibleRowRData", new[] { typeof(RectTransform), typeof(CollectibleRow) } },
        { "vip_booth", new[] { typeof(VipBoothProperties) } },
        { "VipPrefabRData", new[] { typeof(VIPController), typeof(SimpleTimer) } },
        { "FairyGuyReward", new[] { typeof(RectTransform), typeof(FairyGuyRewardData) } },
        { "SaveStateEmpty", new[] { typeof(RectTransform), typeof(EmptySaveStateRenderer) } },
        { "SaveStateGeneric", new[] { typeof(RectTransform), typeof(GenericSaveStateRenderer) } },
        { "SaveStateUnreadable", new[] { typeof(RectTransform), typeof(UnreadableSaveStateRenderer) } },
    };

    /// <summary>The prefabs of the build that the game loads by a path of its own (not from a provider's field).</summary>
    private static readonly (string Path, string Name, Type Type)[] PathAssets =
    {
        ("Prefabs/ConventionNotifications", "ConventionNotification", typeof(GameObject)),
        ("Prefabs/Common/Convention/Construction", "ConstructionWall", typeof(GameObject)),
        ("Prefabs/Common/Convention/Construction", "ConstructionRoof", typeof(GameObject)),
        ("Prefabs/Common/Convention/Construction", "RepairWall", typeof(GameObject)),
        ("Prefabs/vfx", "vfx_vomit_puddle", typeof(GameObject)),
        ("Prefabs/NPC", "SurpriseVip", typeof(GameObject)),
        ("Prefabs/Screens/HUD/HatPartyEvent", "HatPartyTimer", typeof(GameObject)),
        ("Prefabs/Screens/Util", "SoftCurrencyIcon", typeof(GameObject)),
        ("Prefabs/Screens/Util", "HardCurrencyIcon", typeof(GameObject)),
        ("Prefabs/Staff/Maintenance", "staff_Icon", typeof(GameObject)),
        ("Prefabs/Staff/Promo", "staff_Icon", typeof(GameObject)),
        ("Prefabs/Staff/Security", "staff_Icon", typeof(GameObject)),
        ("Prefabs/Screens/Main/Save", "SaveStateEmpty", typeof(GameObject)),
        ("Prefabs/Screens/Main/Save", "SaveStateGeneric", typeof(GameObject)),
        ("Prefabs/Screens/Main/Save", "SaveStateUnreadable", typeof(GameObject)),
    };

    /// <summary>
    /// A blank asset for a path the build carries nothing for, as Resources.Missing asks: a prefab with the
    /// game's components of PrefabComponents (their links filled with blanks), or a blank texture, sprite,
    /// material, clip or scriptable object; data (a TextAsset) is never made up.
    /// </summary>
    private static Object BuildMissing(string aPath, Type aType)
    {
        string name = aPath.Substring(aPath.LastIndexOf('/') + 1);
        using (EngineLoop.AssetScope())
        {
            if (aType == typeof(MovieClipAsset)) return BlankClips(name);
            if (typeof(ScriptableObject).IsAssignableFrom(aType)) return CreateAsset(aType, asset => asset.name = name);
            if (aType == typeof(Material)) return BlankMaterial(name);
            if (aType == typeof(Texture2D) || aType == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            if (aType == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            if (aType == typeof(AudioClip)) return AudioClip.Create(name, 1, 1, 44100, false);
            if (aType != typeof(GameObject) && aType != typeof(Object) && !typeof(Component).IsAssignableFrom(aType)) return null;
            GameObject prefab = BuildPrefab(name, PrefabComponents.TryGetValue(name, out Type[] components) ? components : new Type[0]);
            if (prefab.GetComponent<BoothProperties>() is BoothProperties properties) FillBoothProperties(properties);
            FillFloorPrefab(prefab);
            if (PrefabFills.TryGetValue(name, out Action<GameObject> fill)) fill(prefab);
            FillStaffAreaPrefab(prefab);
            return typeof(Component).IsAssignableFrom(aType) ? prefab.GetComponent(aType) ?? prefab.AddComponent(aType) : prefab;
        }
    }

    /// <summary>
    /// A blank prefab with the game's components: links between its own parts first (a booth's health,
    /// a character's animation system; a transform field gets a child of its own), then blanks for the rest; a click detector gets a box collider.
    /// </summary>
    private static GameObject BuildPrefab(string aName, IEnumerable<Type> aComponents)
    {
        // A UI prefab lists RectTransform among its components: it stands in place of the transform.
        GameObject prefab = new GameObject(aName, aComponents.Where(t => t == typeof(RectTransform)).ToArray());
        prefab.SetActive(false);
        foreach (Type component in aComponents) if (prefab.GetComponent(component) == null) prefab.AddComponent(component);
        Component[] parts = prefab.GetComponents<Component>();
        foreach (Component part in parts)
            foreach (FieldInfo field in SerializedFields(part).Where(f => f.GetValue(part) == null))
                if (parts.FirstOrDefault(p => !(p is Transform) && field.FieldType.IsInstanceOfType(p)) is Component link) field.SetValue(part, link);
        foreach (Component part in parts) FillBlanks(part, 2);
        if (prefab.GetComponent<allalor.conman.input.ClickDetector>() != null && prefab.GetComponent<Collider>() == null)
            prefab.AddComponent<BoxCollider>();
        // A character's reward bubble shows above its head, clear of its own collider.
        if (prefab.GetComponent<RewardSystem>() is RewardSystem rewards && rewards.BubbleTransform != null) rewards.BubbleTransform.localPosition = 2 * Vector3.up;
        prefab.SetActive(true);
        return prefab;
    }

    /// <summary>
    /// A booth's look: 4 by 4 cells around its middle, one click detector and one collision detector (on a
    /// trigger box of the booth's size) and one point of interest at its entrance.
    /// </summary>
    private static void FillBoothProperties(BoothProperties aProperties)
    {
        aProperties.GridSize = new Vector2(4, 4);
        GameObject body = new GameObject("Body");
        body.transform.SetParent(aProperties.transform, false);
        BoxCollider collider = body.AddComponent<BoxCollider>();
        collider.size = new Vector3(4, 2, 4);
        collider.center = new Vector3(0, 1, 0);
        collider.isTrigger = true;
        aProperties.ClickDetectorsList = new List<allalor.conman.input.ClickDetector> { body.AddComponent<allalor.conman.input.ClickDetector>() };
        aProperties.ClickDetectorsList[0].SelectionOrder = BoothSelectionOrder(aProperties);
        aProperties.CollisionDetectorsList = new List<ConventionFloorObjectCollisionDetection> { body.AddComponent<ConventionFloorObjectCollisionDetection>() };
        aProperties.PointsOfInterestList = new[] { aProperties.Entrance };
        aProperties.ObjectsHiddenInConstructionList = new GameObject[0];
        aProperties.ObjectsReceivingSelectionShaderList = new GameObject[0];
    }

    /// <summary>
    /// The RData config's entry for a prefab or other asset of the build that the game loads by path; its
    /// blank is made when it is loaded (BuildMissing).
    /// </summary>
    private static RData Asset(string aPath, string aName, Type aType)
    {
        RDataDictionary.AddValue(aPath + "/" + aName + ":" + aType.Name, new RDataValue(aPath, aName, aType.AssemblyQualifiedName, RDataValueType.Resources));
        return new RData(aPath, aName, aType);
    }

    /// <summary>A component's RData fields that its prefab's author links: each a blank prefab of the field's name.</summary>
    private static void FillAssets(Component aProvider)
    {
        if (aProvider == null) return;
        foreach (FieldInfo field in SerializedFields(aProvider).Where(f => f.FieldType == typeof(RData) && f.GetValue(aProvider) == null))
            field.SetValue(aProvider, Asset("Prefabs/" + aProvider.GetType().Name, field.Name, typeof(GameObject)));
    }

    /// <summary>
    /// The prefabs of PathAssets, and the booths': the container of each kind (BoothResourcesProvider), and for each booth of the
    /// shipped templates its look and its preview (a texture) in its own folder.
    /// </summary>
    private static void RegisterAssets()
    {
        foreach (var asset in PathAssets) Asset(asset.Path, asset.Name, asset.Type);
        RegisterRewardAssets();
        RegisterVipAssets();
        foreach (string container in new[] { "WrayBooth", "RegularBooth", "FoodBooth", "ToiletBooth", "GarbageBooth", "VipBooth", "DecorationBooth" })
            Asset("Prefabs/Booth", container, typeof(GameObject));
        string templates = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1");
        if (templates == null || !Directory.Exists(templates)) return;
        foreach (string file in Directory.GetFiles(templates, "Booth*.json"))
            using (JsonDocument booth = JsonDocument.Parse(File.ReadAllText(file)))
            {
                if (!booth.RootElement.TryGetProperty("referenceString", out JsonElement name)) continue;
                string folder = "Prefabs/Common/Convention/Booths/" + name.GetString();
                Asset(folder, name.GetString(), typeof(GameObject));
                Asset(folder, name.GetString(), typeof(Texture2D));
            }
    }

    /// <summary>
    /// The convention scene's camera: the main camera (SimpleRpgCamera) looking at its target from 1000
    /// units away, the target at the floor's middle.
    /// </summary>
    private static void BuildCamera()
    {
        GameObject target = new GameObject("CameraTarget");
        target.SetActive(false);
        target.transform.position = new Vector3(20, 0, 20);
        SimpleRpgCameraTarget cameraTarget = target.AddComponent<SimpleRpgCameraTarget>();
        GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.SetActive(false);
        cameraObject.transform.position = new Vector3(-560, 800, -560);
        SimpleRpgCamera camera = cameraObject.AddComponent<SimpleRpgCamera>();
        camera.Camera = cameraObject.AddComponent<Camera>();
        // A narrow view from afar, as the game's distances (600 to 1800) call for: the floor fills the screen.
        camera.Camera.fieldOfView = 2;
        camera.CameraTarget = cameraTarget;
        cameraTarget.m_SimpleCamera = camera;
        target.SetActive(true);
        cameraObject.SetActive(true);
    }

    /// <summary>
    /// The crowd, beside the convention component: its containers, and its character prefabs, each a blank
    /// with the character's controller.
    /// </summary>
    private static void BuildCrowd(ConventionComponent aConvention)
    {
        if (aConvention == null) return;
        CrowdComponent crowd = aConvention.gameObject.AddComponent<CrowdComponent>();
        crowd.ConventionComponent = aConvention;
        using (EngineLoop.AssetScope())
        {
            crowd.m_MaintenanceStaffPrefab = BuildPrefab("MaintenanceStaff", new[] { typeof(MaintenanceStaffController), typeof(SimpleTimer) });
            crowd.m_SecurityStaffPrefab = BuildPrefab("SecurityStaff", new[] { typeof(SecurityStaffController), typeof(SimpleTimer) });
            crowd.m_PromoStaffPrefab = BuildPrefab("PromoStaff", new[] { typeof(PromoStaffController), typeof(SimpleTimer) });
            crowd.m_TroubleMakerPrefab = BuildPrefab("TroubleMaker", new[] { typeof(TroubleMakerController), typeof(TroubleMakerPulsator), typeof(allalor.conman.input.ClickDetector) });
            crowd.m_SickGuyPrefab = BuildPrefab("SickGuy", new[] { typeof(SickGuyController), typeof(allalor.conman.input.ClickDetector) });
            crowd.m_SuperfanPrefab = BuildPrefab("Superfan", new[] { typeof(SuperfanController), typeof(allalor.conman.input.ClickDetector) });
            crowd.m_MarcoPoloPrefab = BuildPrefab("MarcoPolo", new[] { typeof(MarcoPoloController), typeof(BubblesSystem), typeof(TweetSender), typeof(allalor.conman.input.ClickDetector) });
            crowd.m_JerryPrefab = BuildPrefab("Jerry", new[] { typeof(JerryController), typeof(EventNPC), typeof(allalor.conman.input.ClickDetector) });
            FillStaffPrefabs(crowd);
        }
        // The convention's notification manager stands in the scene on its own: it shows its console as the
        // scene wakes, before the launcher turns the convention on.
        new GameObject("ConventionNotificationManager").AddComponent<ConventionNotificationManager>();
        // The containers, and the NPCs who stand in the scene, found by the crowd when it starts.
        GameObject[] children = { crowd.VIPContainer = new GameObject("VIPContainer"), crowd.AlienContainer = new GameObject("AlienContainer"),
            crowd.CrittersContainer = new GameObject("CrittersContainer"), crowd.StaffContainer = new GameObject("StaffContainer"),
            crowd.AttendantContainer = new GameObject("AttendantContainer"),
            BuildPrefab("Karen", new[] { typeof(KarenController), typeof(EventNPC), typeof(TweetSender), typeof(allalor.conman.input.ClickDetector) }),
            BuildPrefab("FairyGuy", new[] { typeof(FairyGuyController), typeof(allalor.conman.input.ClickDetector) }) };
        foreach (GameObject child in children) child.transform.SetParent(crowd.transform, false);
    }

    /// <summary>
    /// A character animation library without art: a skeleton named after the asset and one per skeleton
    /// name of the shipped character templates, each with the templates' skins and every clip the game
    /// plays (the names of the EAnimations rows), a second long each and without bones.
    /// </summary>
    private static MovieClipAsset BlankClips(string aName)
    {
        var skins = new List<string> { "default" };
        var skeletons = new List<string> { aName };
        string templates = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1");
        if (templates != null && Directory.Exists(templates))
            foreach (string file in Directory.GetFiles(templates, "Character*.json"))
                using (JsonDocument character = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    if (character.RootElement.TryGetProperty("skeletonName", out JsonElement skeleton)) skeletons.Add(skeleton.GetString());
                    if (character.RootElement.TryGetProperty("skinName", out JsonElement skin)) skins.Add(skin.GetString());
                }
        List<string> clips = typeof(SkinAnimations.EAnimations).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => f.GetCustomAttribute<SkinAnimations.AnimationAttribute>()).Where(a => a != null)
            .SelectMany(a => a.GetAnimationList(new List<string>())).Distinct().ToList();
        if (ClipNames.TryGetValue(aName, out (string[] Skeletons, string[] Clips) named)) { skeletons.AddRange(named.Skeletons); clips.AddRange(named.Clips); }
        var library = new MovieClipLibrary();
        var armatures = new List<ArmatureData>();
        foreach (string skeleton in skeletons.Distinct())
        {
            var armature = new ArmatureData { skins = skins.Distinct().Select(s => new SkinData()).ToArray(), anims = clips.Select(c => new AnimData { totalTimeMilSec = 1000 }).ToArray() };
            foreach (string skin in skins.Distinct()) armature.skinLookup[skin] = (byte)armature.skinLookup.Count;
            foreach (string clip in clips) armature.animLookup[clip] = (byte)armature.animLookup.Count;
            library.skeletons.lookup[skeleton] = (byte)armatures.Count;
            armatures.Add(armature);
        }
        library.skeletons.armatures = armatures.ToArray();
        MovieClipAsset asset = ScriptableObject.CreateInstance<MovieClipAsset>();
        asset.name = aName;
        asset.library = library;
        return asset;
    }

    /// <summary>
    /// The pieces a scroll list's prefab carries beside the list: its configuration, a 400 by 400 mask, and
    /// the controller, viewport, item container, positioning, vertical scroller and clamping parts.
    /// </summary>
    private static void FillScrollList(VirtualScrollList aList)
    {
        GameObject root = aList.gameObject;
        root.AddComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        GameObject mask = new GameObject("Mask", typeof(RectTransform));
        ((RectTransform)mask.transform).sizeDelta = new Vector2(400, 400);
        mask.transform.SetParent(root.transform, false);
        GameObject functionalities = new GameObject("Functionalities");
        functionalities.transform.SetParent(root.transform, false);
        foreach (Type part in new[] { typeof(DefaultVirtualScrollListController), typeof(ScrollListViewport), typeof(VirtualScrollListItemContainer),
            typeof(DefaultPositioningBehaviour), typeof(VirtualScrollerControllerVertical), typeof(FixedBoundsClampBehaviour) })
            functionalities.AddComponent(part);
        VirtualScrollListConfig config = root.AddComponent<VirtualScrollListConfig>();
        config.m_CanvasTransform = root.transform as RectTransform;
        config.m_Mask = mask;
        config.m_FunctionalitiesContainer = functionalities;
        config.m_FillDirection = VirtualScrollListEnum.EFillDirection.TopToBottom;
    }
}
