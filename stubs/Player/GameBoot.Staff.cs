// The start's part for the staff, VIPs and superfans (stand-in for the engine's player): not the game's code.
// What their prefabs' authors set: the human resources screens' animators, the staff prefabs' serialized
// lists (empty, as the engine loads them), the superfan module's superfan prefab.
using System;
using System.Collections.Generic;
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
}
