// The start's part for the staff, VIPs and superfans (stand-in for the engine's player): not the game's code.
// What their prefabs' authors set: the human resources screens' animators, the staff prefabs' serialized
// lists (empty, as the engine loads them), the superfan module's superfan prefab, the task targets' parts.
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameBoot
{
    /// <summary>The engine components a screen prefab carries beside the game's, by screen.</summary>
    private static readonly Dictionary<string, Type[]> ScreenParts = new Dictionary<string, Type[]>
    {
        { "HumanRessource", new[] { typeof(Animator) } },
        { "HumanRessourceStaff", new[] { typeof(Animator) } },
    };

    private static void AddScreenParts(GameObject aPrefab, string aScreen)
    {
        if (ScreenParts.TryGetValue(aScreen, out Type[] parts))
            foreach (Type part in parts) aPrefab.AddComponent(part);
    }

    /// <summary>
    /// A staff prefab's properties hold the empty task list the engine loads for a serialized list;
    /// its task timer is a prefab of its own (a blank with the timer).
    /// </summary>
    private static void FillStaffPrefabs(CrowdComponent aCrowd)
    {
        GameObject timer = BuildPrefab("SimpleTimer", new[] { typeof(SimpleTimer) });
        foreach (GameObject prefab in new[] { aCrowd.m_MaintenanceStaffPrefab, aCrowd.m_SecurityStaffPrefab, aCrowd.m_PromoStaffPrefab })
        {
            prefab.GetComponent<StaffProperties>().AvailableTaskList = new List<int>();
            Object.Destroy(prefab.GetComponent<AbstractStaffController>().m_SimpleTimer);
            prefab.GetComponent<AbstractStaffController>().m_SimpleTimer = timer;
        }
    }

    /// <summary>The superfan module's prefab of one superfan: a blank with the superfan's components.</summary>
    private static void FillSuperfanModule(Component aModule)
    {
        using (EngineLoop.AssetScope())
            ((SuperfanModule)aModule).SuperfanPrefab = BuildPrefab("Superfan", new[] { typeof(Superfan) });
    }

    /// <summary>
    /// The task targets' parts: the garbage bin's visitors (who throw their garbage in it); the vomit
    /// puddle's clip (in, loop, out).
    /// </summary>
    private static void FillTaskTargetPrefab(GameObject aPrefab)
    {
        if (aPrefab.GetComponent<GarbageBin>() != null) aPrefab.AddComponent<VisitorsSystem>();
        if (aPrefab.GetComponent<VomitController>() != null)
        {
            GameObject clip = new GameObject("Clip");
            clip.transform.SetParent(aPrefab.transform, false);
            clip.AddComponent<RuntimeMovieClip>().Init(VfxClips(aPrefab.name, "in", "loop", "out"), 0, autoPlay: false);
        }
    }

    /// <summary>The task assignment menu's staff list: one row, dragged with momentum.</summary>
    private static void FillStaffScreen(GameObject aPrefab)
    {
        if (aPrefab.GetComponent<TaskAssigmentMenuHUDView>() is not TaskAssigmentMenuHUDView menu) return;
        VirtualScrollListConfig list = menu.m_TaskAssigmentMenuScrollList.GetComponent<VirtualScrollListConfig>();
        list.m_FillDirection = VirtualScrollListEnum.EFillDirection.LeftToRight;
        Object.DestroyImmediate(list.m_FunctionalitiesContainer.GetComponent<VirtualScrollerControllerVertical>());
        list.m_FunctionalitiesContainer.AddComponent<VirtualScrollerControllerHorizontal>();
        list.m_FunctionalitiesContainer.AddComponent<MomentumDragBehaviour>();
    }

    /// <summary>A clip library of one skeleton with those clips, a second long each (a loop plays endlessly).</summary>
    private static MovieClipLibrary VfxClips(string aSkeleton, params string[] aClips)
    {
        var armature = new ArmatureData { skins = new[] { new SkinData() } };
        armature.skinLookup["default"] = 0;
        armature.anims = aClips.Select(aClip => new AnimData { totalTimeMilSec = 1000, playTimes = aClip == "loop" ? 0 : 1 }).ToArray();
        for (int i = 0; i < aClips.Length; i++) armature.animLookup[aClips[i]] = (byte)i;
        var library = new MovieClipLibrary();
        library.skeletons.lookup[aSkeleton] = 0;
        library.skeletons.armatures = new[] { armature };
        return library;
    }
}
