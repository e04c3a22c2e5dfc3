// The start's part in the game's real boot (stand-in for the engine's player): not the game's code.
// What the prefabs' author sets in the inspector for rewards, the shop, missions and game events:
// the layers the game module closes before a queued popup, the skeletons and clips the popups play by name.
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public static partial class GameBoot
{
    /// <summary>The skeletons and clips a clip library holds beside the characters', by the asset's name, that the code plays by name.</summary>
    private static readonly Dictionary<string, (string[] Skeletons, string[] Clips)> ClipNames = new Dictionary<string, (string[] Skeletons, string[] Clips)>
    {
        // The level-up popup's character.
        { "big_characters", (new[] { "big_jack" }, new[] { "reward", "great_loop" }) },
    };

    /// <summary>The engine's components a screen's prefab carries beside the game's, by screen name.</summary>
    private static readonly Dictionary<string, Type[]> ScreenParts = new Dictionary<string, Type[]>
    {
        // The level-up popup plays its close animation before it closes.
        { "PopupLevelUp", new[] { typeof(Animator) } },
    };

    /// <summary>
    /// The doobers (every type uses the default pickup and HUD copy): the pickup, tapped through its
    /// sphere collider, with its sprite on a child, and the HUD copy with its image on a child.
    /// </summary>
    private static void RegisterRewardAssets()
    {
        GameObject doober = BuildPrefab("DefaultDoober", new[] { typeof(SpriteDoober), typeof(allalor.conman.input.ClickDetector), typeof(SphereCollider) });
        new GameObject("Sprite", typeof(SpriteRendererIgloo)).transform.SetParent(doober.transform, false);
        GameObject hud = BuildPrefab("DefaultDooberHud", new[] { typeof(RectTransform), typeof(SpriteHudDoober) });
        new GameObject("Image", typeof(RectTransform), typeof(ImageIgloo)).transform.SetParent(hud.transform, false);
        foreach (GameObject prefab in new[] { doober, hud })
        {
            Resources.Register("Prefabs/Doobers/" + prefab.name, prefab);
            Asset("Prefabs/Doobers", prefab.name, typeof(GameObject));
        }
    }

    /// <summary>A module prefab's inspector settings, once the module is on its prefab.</summary>
    private static void SetUpRewardModule(string aName, Component aModule)
    {
        // The layers of the popups the game module closes before it shows a queued system.
        if (aName == "GameModule")
            Set(aModule, "ClosableLayers", new[] { new ScreenManager.Layer(Layer("ScreenPopup")), new ScreenManager.Layer(Layer("Shop")) });
    }
}
