// The start's part in the game's real boot (stand-in for the engine's player): not the game's code.
// The assets and inspector settings of rewards, the shop, missions and game events: the prefabs the
// game loads by path (doobers, daily reward markers, shop items and icons, event characters and
// counters, collectible previews), the popups' parts (con bag layout, mission cards, the Fairy Guy's
// reward slots, animators), the buttons' onClick links, the layers the game module closes before a
// queued popup, the skeletons and clips the popups play by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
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
        // The human resources screens play their animations through it.
        { "HumanRessource", new[] { typeof(Animator) } },
        { "HumanRessourceStaff", new[] { typeof(Animator) } },
    };

    /// <summary>The prefabs and other assets of rewards, the shop and game events that the game loads by path.</summary>
    private static void RegisterRewardAssets()
    {
        // The doobers (every type uses the default pickup and HUD copy): the pickup, tapped through its
        // sphere collider, with its sprite on a child, and the HUD copy with its image on a child.
        GameObject doober = BuildPrefab("DefaultDoober", new[] { typeof(SpriteDoober), typeof(allalor.conman.input.ClickDetector), typeof(SphereCollider) });
        new GameObject("Sprite", typeof(SpriteRendererIgloo)).transform.SetParent(doober.transform, false);
        GameObject hud = BuildPrefab("DefaultDooberHud", new[] { typeof(RectTransform), typeof(SpriteHudDoober) });
        new GameObject("Image", typeof(RectTransform), typeof(ImageIgloo)).transform.SetParent(hud.transform, false);
        foreach (GameObject prefab in new[] { doober, hud })
        {
            Resources.Register("Prefabs/Doobers/" + prefab.name, prefab);
            Asset("Prefabs/Doobers", prefab.name, typeof(GameObject));
        }
        // The daily reward bar's day marker and the preview of the day's prize (one of each for every
        // reward type).
        foreach (GameObject prefab in new[] { BuildPrefab("DailyRewardMarker", new[] { typeof(RectTransform), typeof(ProgressBarConBag) }), BuildPrefab("DailyRewardPreview", new[] { typeof(RectTransform) }) })
        {
            Resources.Register("Prefabs/DailyReward/" + prefab.name, prefab);
            Asset("Prefabs/DailyReward", prefab.name, typeof(GameObject));
        }
        // The shop's item (its icon containers are children of their own), the currency icons and each
        // item's bundle icon named after the shipped shops.
        GameObject shopItem = BuildPrefab("ShopItem", new[] { typeof(RectTransform), typeof(ShopItemView), typeof(Animator) });
        foreach (FieldInfo field in SerializedFields(shopItem.GetComponent<ShopItemView>()).Where(f => f.FieldType == typeof(Transform)))
        {
            GameObject container = new GameObject(field.Name, typeof(RectTransform));
            container.transform.SetParent(shopItem.transform, false);
            field.SetValue(shopItem.GetComponent<ShopItemView>(), container.transform);
        }
        Resources.Register("Prefabs/Screens/Popup/ShopPopup/ShopItem", shopItem);
        Asset("Prefabs/Screens/Popup/ShopPopup", "ShopItem", typeof(GameObject));
        ScreenManager.OnScreenLoaded -= WireRewardScreen;
        ScreenManager.OnScreenLoaded += WireRewardScreen;
        foreach (ECurrencyType currency in Enum.GetValues(typeof(ECurrencyType)))
            Asset("Prefabs/Screens/Util", currency + "CurrencyIcon", typeof(GameObject));
        // The surprise VIP of its game event, the hat party's timer, the sick guy's medication counter,
        // vomit puddle and healing effect.
        Asset("Prefabs/NPC", "SurpriseVip", typeof(GameObject));
        Asset("Prefabs/Screens/HUD/HatPartyEvent", "HatPartyTimer", typeof(GameObject));
        Asset("Prefabs/Screens/HUD/SickGuyEvent", "SickGuyCounter", typeof(GameObject));
        Asset("Prefabs/vfx", "vfx_vomit_puddle", typeof(GameObject));
        Asset("Prefabs/vfx", "ui_vfx_healing", typeof(GameObject));
        // The level-up popup's character clips.
        Asset("MovieClips", "big_characters", typeof(MovieClipAsset));
        // The reward icons, by reward kind.
        foreach (ERewardType type in Enum.GetValues(typeof(ERewardType)))
            if (RewardUtil.GetIconRData(typeof(ERewardType).GetField(type.ToString()).GetCustomAttribute<RewardAttribute>().UniqueName) is RData icon)
                Asset(icon.path, icon.name, typeof(GameObject));
        // The collectibles: the used look's material, the mint sparkle and signed icon, and each
        // collectible's preview (a texture) named after the shipped templates.
        Asset("Prefabs/Collectible", "UsedMaterial", typeof(Material));
        Asset("Prefabs/Collectible", "MintSparkle", typeof(GameObject));
        Asset("Prefabs/Collectible", "SignedIcon", typeof(GameObject));
        string templates = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1");
        if (templates == null || !Directory.Exists(templates)) return;
        foreach (string file in Directory.GetFiles(templates, "*Shop0*.json").Concat(Directory.GetFiles(templates, "InAppShop*.json")))
            using (JsonDocument shop = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (JsonElement item in shop.RootElement.GetProperty("shopItemList").EnumerateArray())
                    Asset("Prefabs/Screens/Popup/ShopPopup/BundleIcon", item.GetProperty("iconName").GetString(), typeof(GameObject));
        foreach (string file in Directory.GetFiles(templates, "Collectible0*.json"))
            using (JsonDocument collectible = JsonDocument.Parse(File.ReadAllText(file)))
                if (collectible.RootElement.TryGetProperty("referenceString", out JsonElement name))
                    Asset("Prefabs/Rewards/Collectible", name.GetString(), typeof(Texture2D));
    }

    /// <summary>A screen prefab's inspector settings, once its components are filled with blanks.</summary>
    private static void SetUpRewardScreen(string aScreen, GameObject aPrefab)
    {
        // The showdown HUD's currency buttons animate their enabled and disabled states.
        if (aPrefab.GetComponent<ShowdownHUDView>() is ShowdownHUDView showdown)
            foreach (string button in new[] { "m_SoftCurrencyButton", "m_HardCurrencyButton", "m_ConBagButton" })
                ((Component)typeof(ShowdownHUDView).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(showdown)).gameObject.AddComponent<Animator>();
        // The daily reward popup's day markers and prize previews, by reward type.
        if (aPrefab.GetComponent<DailyRewardPopupView>() is DailyRewardPopupView daily)
            foreach (var (field, name) in new[] { ("m_ProgressBarRewardTypesRData", "DailyRewardMarker"), ("m_ProgressBarRewardTypesLargeRData", "DailyRewardPreview") })
                Set(daily, field, Enum.GetValues(typeof(ERewardType)).Cast<object>().Select(t => new RData("Prefabs/DailyReward", name, typeof(GameObject))).ToArray());
        // The mission popup's cards: three, the configuration's concurrent missions.
        if (aPrefab.GetComponent<MissionPopupView>() is MissionPopupView missions)
            missions.MissionDisplayList = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject card = new GameObject("MissionDisplay" + i, typeof(RectTransform));
                card.transform.SetParent(aPrefab.transform, false);
                MissionDisplay display = card.AddComponent<MissionDisplay>();
                FillBlanks(display, 2);
                // The claim button, shown once the card's mission is completed.
                display.CompletionButton.gameObject.SetActive(false);
                return display;
            }).ToArray();
        // The Fairy Guy popup's reward slots: three, hidden until a reward fills one.
        if (aPrefab.GetComponent<FairyGuyPopupView>() is FairyGuyPopupView fairyGuy)
            for (int i = 0; i < 3; i++)
            {
                GameObject slot = Child(fairyGuy.RewardDataBase.gameObject, "Reward" + i);
                slot.SetActive(false);
                fairyGuy.RewardDataBase.m_RewardDataContainerList.Add(slot.transform);
            }
        // The cellphone HUD's missions button.
        if (aPrefab.GetComponent<CellphoneHudView>() is CellphoneHudView cellphone)
            cellphone.MissionsButton.AddComponent<ButtonIgloo>();
        // The con bag popup's layout: for each reward type the object shown in the middle (an image, a
        // superfan button for tokens) and the anchor it flies to.
        foreach (ConBagPopupConfiguration layout in aPrefab.GetComponentsInChildren<ConBagPopupConfiguration>(true))
            foreach (ERewardType type in Enum.GetValues(typeof(ERewardType)))
            {
                GameObject center = new GameObject("Center" + type, typeof(RectTransform), type == ERewardType.SuperfanButton ? typeof(SuperfanButtonDisplayer) : typeof(UnityEngine.UI.RawImage));
                GameObject anchor = new GameObject("Anchor" + type, typeof(RectTransform));
                center.transform.SetParent(layout.transform, false);
                anchor.transform.SetParent(layout.transform, false);
                layout.m_RewardDetails.Add(new ConBagPopupRewardData { RewardType = type, CenterGameObject = center, FinalAnchorPoint = anchor.transform });
            }
    }

    /// <summary>
    /// The onClick links the prefabs' authors set, on a loaded screen's buttons to its views' handlers: the cellphone
    /// HUD's missions button, and the buy button of each shop item the shop popup's list makes.
    /// </summary>
    private static void WireRewardScreen(RData aRData, UIScreen aScreen)
    {
        if (aScreen.GetComponent<CellphoneHudView>() is CellphoneHudView cellphone)
            cellphone.MissionsButton.GetComponent<ButtonIgloo>().onClick.AddListener(cellphone.OnMissionsButtonClicked);
        if (aScreen.GetComponent<ShopPopupView>() is ShopPopupView shop)
            shop.m_ItemScrollList.RendererInstanciated += aItem =>
            {
                ShopItemView item = aItem.GetComponent<ShopItemView>();
                item.m_BuyButton.onClick.AddListener(item.OnBuyButtonClicked);
            };
    }

    /// <summary>A module prefab's inspector settings, once the module is on its prefab.</summary>
    private static void SetUpRewardModule(string aName, Component aModule)
    {
        // The layers of the popups the game module closes before it shows a queued system.
        if (aName == "GameModule")
            Set(aModule, "ClosableLayers", new[] { new ScreenManager.Layer(Layer("ScreenPopup")) });
    }
}
