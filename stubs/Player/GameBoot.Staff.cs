// The start's part for the staff, VIPs and superfans (stand-in for the engine's player): not the game's code.
// What their prefabs' authors set: the human resources screens' animators, the staff prefabs' serialized
// lists (empty, as the engine loads them), the superfan module's superfan prefab, the parts of the task targets and VIPs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using BelmeZa;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameBoot
{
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
    /// The parts of the staff area's prefabs: the garbage bin's visitors (who throw their garbage in
    /// it); the vomit puddle's clip (in, loop, out); the VIP booth look's line of 4 queue spots from its
    /// entrance; the VIP's toggled parts (none).
    /// </summary>
    private static void FillStaffAreaPrefab(GameObject aPrefab)
    {
        if (aPrefab.GetComponent<GarbageBin>() != null) aPrefab.AddComponent<VisitorsSystem>();
        if (aPrefab.GetComponent<VomitController>() != null)
        {
            GameObject clip = new GameObject("Clip");
            clip.transform.SetParent(aPrefab.transform, false);
            clip.AddComponent<RuntimeMovieClip>().Init(ClipLibrary(aPrefab.name, new[] { aPrefab.name }, new[] { "in", "loop", "out" }).library, 0, autoPlay: false);
        }
        if (aPrefab.GetComponent<VipBoothProperties>() is VipBoothProperties vipBooth)
            vipBooth.QueueSpotList = Enumerable.Range(0, 4).Select(i =>
            {
                QueueSpot spot = new GameObject("QueueSpot" + i).AddComponent<QueueSpot>();
                spot.transform.SetParent(vipBooth.Entrance, false);
                spot.transform.localPosition = new Vector3(0, 0, -i);
                return spot;
            }).ToList();
        if (aPrefab.GetComponent<VIPController>() is VIPController vip) vip.m_ToggleableComponents = new GameObject[0];
    }

    /// <summary>Each VIP's clips (the library its reference string names, in its folder), from the shipped VIP templates.</summary>
    private static void RegisterVipAssets()
    {
        string templates = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1");
        if (templates == null || !Directory.Exists(templates)) return;
        foreach (string file in Directory.GetFiles(templates, "Vip*.json"))
            using (JsonDocument vip = JsonDocument.Parse(File.ReadAllText(file)))
            {
                string name = vip.RootElement.GetProperty("referenceString").GetString();
                Asset("Prefabs/VIP/" + name, name, typeof(MovieClipAsset));
            }
    }

    /// <summary>
    /// The task assignment menu's staff list: one row, dragged with momentum; the HR hub's badges,
    /// hidden until a count shows them; the staff details' task button, a hidden template with its
    /// label in the not-tasking panel; the VIP and superfan tabs' close button.
    /// </summary>
    private static void FillStaffScreen(GameObject aPrefab)
    {
        if (aPrefab.GetComponent<HumanRessourceVipController>() != null || aPrefab.GetComponent<HumanRessourceSuperfanView>() != null)
            Child<UnityEngine.UI.Button>(aPrefab.transform, "CloseButton", Vector3.zero);
        if (aPrefab.GetComponent<HumanRessourceView>() is HumanRessourceView hub)
            foreach (GameObject badge in new[] { hub.m_StaffNotifContainer, hub.m_SuperfanNotifContainer, hub.m_VipNotifContainer }) badge.SetActive(false);
        if (aPrefab.GetComponent<HumanRessourceStaffView>() is HumanRessourceStaffView details)
        {
            Transform task = details.m_TaskButtonTemplate.transform;
            task.SetParent(details.m_NotTaskingPanel.transform, false);
            new GameObject("Label", typeof(RectTransform), typeof(UnityEngine.UI.Text)).transform.SetParent(task, false);
            task.gameObject.SetActive(false);
        }
        if (aPrefab.GetComponent<TaskAssigmentMenuHUDView>() is not TaskAssigmentMenuHUDView menu) return;
        VirtualScrollListConfig list = menu.m_TaskAssigmentMenuScrollList.GetComponent<VirtualScrollListConfig>();
        list.m_FillDirection = VirtualScrollListEnum.EFillDirection.LeftToRight;
        Object.DestroyImmediate(list.m_FunctionalitiesContainer.GetComponent<VirtualScrollerControllerVertical>());
        list.m_FunctionalitiesContainer.AddComponent<VirtualScrollerControllerHorizontal>();
        list.m_FunctionalitiesContainer.AddComponent<MomentumDragBehaviour>();
    }

    /// <summary>The onClick link the prefab's author sets on a loaded HR tab's close button, to its close.</summary>
    private static void WireStaffScreen(RData aRData, UIScreen aScreen)
    {
        UnityEngine.Events.UnityAction close = aScreen.GetComponent<HumanRessourceVipController>() is HumanRessourceVipController vip ? vip.Close
            : aScreen.GetComponent<HumanRessourceSuperfanView>() is HumanRessourceSuperfanView superfan ? superfan.Close : null;
        if (close != null) aScreen.transform.Find("CloseButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(close);
    }
}
