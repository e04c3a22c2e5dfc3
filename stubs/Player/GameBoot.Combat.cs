// The start's part in the combat (stand-in for the engine's player): not the game's code. It gives what the
// combat's prefabs and assets would hold: blank actors, view, overlays, orbs, indicators and effects with the
// game's components and clips without art, and the values a prefab's author sets (the superfan prefab, the
// popup's slots, the view's slots and cameras, selection ranges, the tutorial's combat data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Allalor.ConMan.Superfans;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

public static partial class GameBoot
{
    /// <summary>The clips a combat actor plays: the names of CombatAnimationLookup, and its ready, select and target marks.</summary>
    private static IEnumerable<string> CombatActorClips()
    {
        return typeof(CombatAnimationLookup).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null))
            .Concat(new[] { "ready/in", "ready/loop", "select/in", "select/loop", "target/in", "target/loop" });
    }

    /// <summary>
    /// The skeletons and clips of the combat's effect library (the skill effects, the defense shield and the
    /// combat transition), each skeleton with every clip name.
    /// </summary>
    private static readonly string[] VfxSkeletons = { "vfx/choke", "vfx/boom01", "vfx/boom02", "vfx/missile", "vfx/poison", "vfx/raindrop", "vfx/spikes_over", "vfx/spikes_under", "vfx/shield", "vfx_fight_intro" };
    private static readonly string[] VfxClips = { "in", "loop", "out", "once", "shield/wait/in", "shield/wait/loop", "shield/out", "shield/activate/in", "shield/activate/loop", "shield/activate/out" };

    /// <summary>
    /// The module prefabs' values, the combat assignment popup's and the combat transition's parts, the combat
    /// provider's prefabs, and the superfans' and enemies' clips and icons computed from the shipped templates.
    /// </summary>
    private static void BuildCombatAssets()
    {
        GameObject superfans = Resources.Load<GameObject>("Modules/SuperfanModule");
        if (superfans != null && superfans.GetComponent<SuperfanModule>() is SuperfanModule superfanModule && superfanModule.SuperfanPrefab == null)
            superfanModule.SuperfanPrefab = BuildPrefab("Superfan", new[] { typeof(Superfan) });
        // The tutorial console's blocker is an image (the combat exposes the tutorial's blocker as it starts).
        if (Resources.Load<GameObject>("Screens/TutorialConsole") is GameObject console && console.GetComponent<TutorialScreenController>() is TutorialScreenController tutorial
            && tutorial.Blocker != null && tutorial.Blocker.GetComponent<ImageIgloo>() == null)
            tutorial.Blocker.AddComponent<ImageIgloo>();
        BuildCombatModule(Resources.Load<GameObject>("Modules/CombatModule"));
        BuildAssignmentPopup(Resources.Load<GameObject>("Screens/PopupSuperfanCombatAssignment"));

        MovieClipAsset vfx = ClipLibrary("CombatVfxLibrary", VfxSkeletons, VfxClips);
        if (Resources.Load<GameObject>("Screens/TransitionCombatView") is GameObject transition && transition.GetComponent<CombatTransition>() is CombatTransition combatTransition)
            combatTransition.AnimationRendererContainer.AddComponent<RuntimeMovieClip>().Init(vfx.library, 0, 0, 0, autoPlay: false);
        BuildCombatProviderAssets(vfx);
        // The combat HUD's actor overlay is a template, off until the HUD copies it for an actor; its forfeit
        // button calls the HUD's OnForfeitButtonClicked (the listener its prefab holds, given as it is shown).
        if (Resources.Load<GameObject>("Screens/HudCombat") is GameObject hud && hud.GetComponent<CombatHUDController>() is CombatHUDController combatHud)
        {
            combatHud.CombatActorOverlayPrefab.gameObject.SetActive(false);
            Child<UnityEngine.UI.Button>(hud.transform, "ForfeitButton", Vector3.zero);
            ScreenManager.OnScreenLoaded -= WireForfeitButton;
            ScreenManager.OnScreenLoaded += WireForfeitButton;
        }

        foreach (var asset in CombatAssets) Asset(asset.Path, asset.Name, asset.Type);
        foreach (ECombatVfx effect in Enum.GetValues(typeof(ECombatVfx)))
            if (effect != ECombatVfx.None && effect.GetAttributeExt<CombatVfxAttribute>() is CombatVfxAttribute attribute)
                Asset(attribute.RDataPath, attribute.Name, typeof(GameObject));
        // Each superfan's clip and combat icon per rank, in its folder (Prefabs/Superfan/<reference>), and each
        // enemy's clip and icon for its skin (Prefabs/Enemy/<reference>); the clips hold the combat's clips and the
        // effects' skeletons (the skills draw their missiles from the performer's clip) too.
        var characterRanks = Templates("Character*.json").Where(c => c.TryGetProperty("rank", out _))
            .ToDictionary(c => c.GetProperty("referenceId").GetInt32(), c => c.GetProperty("rank").GetInt32() + 1);
        foreach (JsonElement superfan in Templates("Superfan*.json").Where(s => s.TryGetProperty("rankList", out _)))
            foreach (JsonElement rank in superfan.GetProperty("rankList").EnumerateArray())
            {
                string name = superfan.GetProperty("referenceString").GetString(), folder = "Prefabs/Superfan/" + name;
                int level = characterRanks.TryGetValue(rank.GetProperty("characterId").GetInt32(), out int l) ? l : 1;
                Register(folder, name + "_level" + level, CombatClips(name + "_level" + level));
                Asset(folder, "icon_level" + level, typeof(GameObject));
            }
        foreach (JsonElement enemy in Templates("Enemy*.json"))
        {
            string name = enemy.GetProperty("referenceString").GetString(), skin = enemy.GetProperty("skin").GetString();
            Register("Prefabs/Enemy/" + name, name + "_" + skin, CombatClips(name + "_" + skin));
            Asset("Prefabs/Enemy/" + name, "icon_" + skin, typeof(GameObject));
        }
    }

    /// <summary>A character's clip (BlankClips) with the combat's clips and the effects' skeletons.</summary>
    private static MovieClipAsset CombatClips(string aName)
    {
        return WithClips(WithSkeletons(BlankClips(aName), VfxSkeletons), CombatActorClips().Concat(VfxClips));
    }

    /// <summary>The prefabs that the combat, its skills' effects and its loot load by a path of their own.</summary>
    private static readonly (string Path, string Name, Type Type)[] CombatAssets =
    {
        ("Prefabs/Enemy", "ConventionEnemy", typeof(GameObject)),
        ("Prefabs/vfx", "vfx_poison", typeof(GameObject)),
        ("Prefabs/vfx", "vfx_thunder_solo", typeof(GameObject)),
    };

    /// <summary>The combat HUD's forfeit button, as the HUD is shown, calls the HUD's OnForfeitButtonClicked.</summary>
    private static void WireForfeitButton(RData aRData, UIScreen aScreen)
    {
        if (aScreen.GetComponent<CombatHUDController>() is CombatHUDController hud)
            aScreen.transform.Find("ForfeitButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(hud.OnForfeitButtonClicked);
    }

    /// <summary>The combat module's values: selection ranges of 2 units, and the tutorial's and quick test's combat (one superfan against one enemy).</summary>
    private static void BuildCombatModule(GameObject aPrefab)
    {
        CombatModule module = aPrefab == null ? null : aPrefab.GetComponent<CombatModule>();
        if (module == null) return;
        module.CombatPlayerActorSelectionRange = 2;
        module.CombatEnemyActorSelectionRange = 2;
        module.TutorialCombatData = module.QuickTestCombatData = CreateAsset(typeof(CombatDataScriptable), asset => ((CombatDataScriptable)asset).CombatData = new CombatData
        {
            PlayerActorList = { new PlayerCombatActorData { SuperfanId = (ESuperfan)105, Health = 100, MaximumHealth = 100, Speed = 2, Strength = 10, BlockMitigation = 0.5f, DefenseWindow = 1 } },
            EnemyActorList = { new EnemyCombatActorData { EnemyId = EEnemy.Corpolian, Health = 30, MaximumHealth = 30, Speed = 3, Strength = 4 } },
        }) as CombatDataScriptable;
    }

    /// <summary>The popup's three superfan slots and three enemy slots (blank parts), and its scroll list's entry prefab.</summary>
    private static void BuildAssignmentPopup(GameObject aPrefab)
    {
        SuperfanCombatAssignmentPopupView view = aPrefab == null ? null : aPrefab.GetComponent<SuperfanCombatAssignmentPopupView>();
        if (view == null) return;
        view.SuperfanSlotList = Enumerable.Range(0, 3).Select(i => Child<SuperfanSlot>(view.transform, "SuperfanSlot" + i, new Vector3(-200 + 200 * i, 0, 0))).ToList();
        view.EnemySlotList = Enumerable.Range(0, 3).Select(i => Child<EnemySlot>(view.transform, "EnemySlot" + i, new Vector3(-200 + 200 * i, 200, 0))).ToList();
        Register("Prefabs/SuperfanCombatAssignmentPopupView", "m_SuperfanSelectionPreviewRData", BuildPrefab("SuperfanSelectionEntry", new[] { typeof(RectTransform), typeof(SuperfanSelectionEntry) }));
    }

    /// <summary>A UI child at that place with the game's component, its links filled with blanks.</summary>
    private static T Child<T>(Transform aParent, string aName, Vector3 aPosition) where T : Component
    {
        GameObject child = new GameObject(aName, typeof(RectTransform));
        child.transform.SetParent(aParent, false);
        child.transform.localPosition = aPosition;
        T component = child.AddComponent<T>();
        FillBlanks(component, 2);
        return component;
    }

    /// <summary>
    /// The prefabs of the combat provider's fields: the view, the two team members, the indicators, orbs and
    /// defense shield, and the effect library.
    /// </summary>
    private static void BuildCombatProviderAssets(MovieClipAsset aVfx)
    {
        GameObject resources = Resources.Load<GameObject>("Modules/ResourceModule");
        CombatResourcesProvider provider = resources == null ? null : resources.GetComponent<CombatResourcesProvider>();
        if (provider == null) return;
        const string path = "Prefabs/CombatResourcesProvider";
        provider.CombatVfxLibraryRData = Register(path, "CombatVfxLibrary", aVfx);
        provider.CombatViewRData = Register(path, "CombatView", BuildCombatView());
        provider.PlayerTeamMemberRData = Register(path, "PlayerTeamMember", BuildActor("PlayerTeamMember", typeof(PlayerCombatActor), typeof(CombatDefenseController), typeof(CombatPowerAbilityController), typeof(CombatPowerMeterDragReceiver)));
        provider.EnemyTeamMemberRData = Register(path, "EnemyTeamMember", BuildActor("EnemyTeamMember", typeof(EnemyCombatActor)));
        provider.DamageIndicatorRData = Register(path, "DamageIndicator", BuildPrefab("DamageIndicator", new[] { typeof(RectTransform), typeof(BasicCombatIndicator) }));
        provider.DamagePoisonIndicatorRData = Register(path, "DamagePoisonIndicator", BuildPrefab("DamagePoisonIndicator", new[] { typeof(RectTransform), typeof(BasicCombatIndicator) }));
        provider.BlockIndicatorRData = Register(path, "BlockIndicator", BuildPrefab("BlockIndicator", new[] { typeof(RectTransform), typeof(BasicCombatIndicator) }));
        provider.HealIndicatorRData = Register(path, "HealIndicator", BuildPrefab("HealIndicator", new[] { typeof(RectTransform), typeof(BasicCombatIndicator) }));
        provider.PowerOrbSmallRData = Register(path, "PowerOrbSmall", Orb<PowerMeterCombatOrb>(ECombatOrbType.PowerMeterSmall));
        provider.PowerOrbLargeRData = Register(path, "PowerOrbLarge", Orb<PowerMeterCombatOrb>(ECombatOrbType.PowerMeterLarge));
        provider.HealingOrbRData = Register(path, "HealingOrb", Orb<HealingCombatOrb>(ECombatOrbType.Healing));
        GameObject shield = new GameObject("DefenseShield");
        shield.SetActive(false);
        DefenseShieldVfx shieldVfx = shield.AddComponent<DefenseShieldVfx>();
        shieldVfx.Library = provider.CombatVfxLibraryRData;
        shieldVfx.SkeletonName = "vfx/shield";
        shieldVfx.SkinName = "default";
        shield.SetActive(true);
        provider.DefenseShieldVfxRData = Register(path, "DefenseShield", shield);
    }

    /// <summary>An orb prefab of that kind.</summary>
    private static GameObject Orb<T>(ECombatOrbType aType) where T : AbstractCombatOrb
    {
        GameObject orb = BuildPrefab(aType.ToString(), new[] { typeof(T) });
        orb.GetComponent<T>().CombatOrbType = aType;
        return orb;
    }

    /// <summary>
    /// A team member: the actor with its health, speed, attack, effect and animation parts, and its marks (a
    /// clip each) that show it ready or targeted.
    /// </summary>
    private static GameObject BuildActor(string aName, params Type[] aComponents)
    {
        GameObject actor = BuildPrefab(aName, aComponents.Concat(new[] { typeof(CombatHealthController), typeof(CombatActorSpeedController), typeof(CombatAttackController), typeof(CombatEffectController), typeof(CombatActorAnimationController) }));
        MovieClipAsset marks = ClipLibrary("Marks", new[] { "marks" }, CombatActorClips().ToArray());
        foreach (CombatActorBaseVfx mark in actor.GetComponentsInChildren<CombatActorBaseVfx>(true))
        {
            GameObject clip = new GameObject("Clip");
            clip.transform.SetParent(mark.transform, false);
            clip.AddComponent<RuntimeMovieClip>().Init(marks.library, 0, 0, 0, autoPlay: false);
        }
        return actor;
    }

    /// <summary>
    /// The combat's scene, away from the convention's floor (at 1000, 0, 1000): the view (with the crowd
    /// operator), players on the left (x -4) and enemies on the right (x 4), one to three abreast 3 units apart,
    /// the cameras looking down from 20 units up, the power meter in front (z -5), three drag lines.
    /// </summary>
    private static GameObject BuildCombatView()
    {
        GameObject root = new GameObject("CombatView");
        root.SetActive(false);
        root.transform.position = new Vector3(1000, 0, 1000);
        CombatView view = root.AddComponent<CombatView>();
        CombatCrowdOperator crowd = root.AddComponent<CombatCrowdOperator>();
        Transform Slot(string aName, float aX, float aZ)
        {
            GameObject slot = new GameObject(aName);
            slot.transform.SetParent(root.transform, false);
            slot.transform.localPosition = new Vector3(aX, 0, aZ);
            return slot.transform;
        }
        view.OnePlayerSlot = Slot("OnePlayerSlot", -4, 0);
        view.OneEnemySlot = Slot("OneEnemySlot", 4, 0);
        view.TwoPlayersSlots = new[] { Slot("TwoPlayersSlot0", -4, 1.5f), Slot("TwoPlayersSlot1", -4, -1.5f) };
        view.TwoEnemiesSlots = new[] { Slot("TwoEnemiesSlot0", 4, 1.5f), Slot("TwoEnemiesSlot1", 4, -1.5f) };
        view.ThreePlayersSlots = new[] { Slot("ThreePlayersSlot0", -4, 3), Slot("ThreePlayersSlot1", -4, 0), Slot("ThreePlayersSlot2", -4, -3) };
        view.ThreeEnemiesSlots = new[] { Slot("ThreeEnemiesSlot0", 4, 3), Slot("ThreeEnemiesSlot1", 4, 0), Slot("ThreeEnemiesSlot2", 4, -3) };
        foreach (string name in new[] { "CombatCamera", "CombatFloorCamera" })
        {
            Transform camera = Slot(name, 0, 0);
            camera.localPosition = new Vector3(0, 20, 0);
            camera.localRotation = Quaternion.Euler(90, 0, 0);
            Camera component = camera.gameObject.AddComponent<Camera>();
            if (name == "CombatCamera") view.CombatCamera = component; else view.CombatFloorCamera = component;
        }
        view.TargetLine = new List<LineRenderer>();
        view.TargetParticles = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            view.TargetLine.Add(Slot("TargetLine" + i, 0, 0).gameObject.AddComponent<LineRenderer>());
            Transform particles = Slot("TargetParticles" + i, 0, 0);
            Slot("Particles", 0, 0).SetParent(particles, false);
            particles.GetChild(0).gameObject.AddComponent<ParticleSystem>();
            view.TargetParticles.Add(particles.gameObject);
        }
        FillBlanks(view, 2);
        view.CombatPowerMeter.transform.localPosition = new Vector3(0, 0, -5);
        FillBlanks(crowd, 2);
        root.SetActive(true);
        return root;
    }

    /// <summary>A clip library without art: each skeleton with the default skin and every clip.</summary>
    private static MovieClipAsset ClipLibrary(string aName, string[] aSkeletons, string[] aClips)
    {
        MovieClipAsset asset = ScriptableObject.CreateInstance<MovieClipAsset>();
        asset.name = aName;
        asset.library = new MovieClipLibrary();
        return WithClips(WithSkeletons(asset, aSkeletons), aClips);
    }

    /// <summary>Adds those skeletons (with the default skin) to the library.</summary>
    private static MovieClipAsset WithSkeletons(MovieClipAsset aAsset, IEnumerable<string> aSkeletons)
    {
        SkeletonLibrary skeletons = aAsset.library.skeletons;
        var armatures = skeletons.armatures.ToList();
        foreach (string skeleton in aSkeletons.Where(s => !skeletons.lookup.ContainsKey(s)))
        {
            skeletons.lookup[skeleton] = (byte)armatures.Count;
            var armature = new ArmatureData { skins = new[] { new SkinData() } };
            armature.skinLookup["default"] = 0;
            armatures.Add(armature);
        }
        skeletons.armatures = armatures.ToArray();
        return aAsset;
    }

    /// <summary>Adds those clips (a second long each, played once, or endlessly for a loop or an idle) to every skeleton of the library.</summary>
    private static MovieClipAsset WithClips(MovieClipAsset aAsset, IEnumerable<string> aClips)
    {
        foreach (ArmatureData armature in aAsset.library.skeletons.armatures)
        {
            var anims = armature.anims.ToList();
            foreach (string clip in aClips.Where(c => !armature.animLookup.ContainsKey(c)))
            {
                armature.animLookup[clip] = (byte)anims.Count;
                anims.Add(new AnimData { totalTimeMilSec = 1000, playTimes = clip.EndsWith("loop") || clip.EndsWith("idle") ? 0 : 1 });
            }
            armature.anims = anims.ToArray();
        }
        return aAsset;
    }

    /// <summary>The shipped template files of that name pattern, read as JSON.</summary>
    private static IEnumerable<JsonElement> Templates(string aPattern)
    {
        string templates = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1");
        if (templates == null || !Directory.Exists(templates)) yield break;
        foreach (string file in Directory.GetFiles(templates, aPattern))
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
                yield return document.RootElement.Clone();
    }
}
