// The start's part in the convention's news, options and social screens (stand-in for the engine's player): not the
// game's code. It gives their prefabs what an author sets in the inspector (lists, wired buttons) and lists the
// assets they load by path.
using System.IO;
using System.Linq;
using System.Text.Json;
using BelmeZa;
using UnityEngine;

public static partial class GameBoot
{
    /// <summary>
    /// The What's New popup's five navigation dots (and their inactive marks), the inventory tray's badges, the
    /// showdown HUD's options button, and the images the help and What's New popups load.
    /// </summary>
    private static void BuildSocialAssets()
    {
        WhatsNewPopupView whatsNew = Resources.Load<GameObject>("Screens/PopupWhatsNew")?.GetComponent<WhatsNewPopupView>();
        if (whatsNew != null)
        {
            whatsNew.NavigationDots = Enumerable.Range(0, 5).Select(i => Child(whatsNew.transform, "NavigationDot" + i)).ToArray();
            whatsNew.NavigationInactiveDots = Enumerable.Range(0, 5).Select(i => Child(whatsNew.transform, "NavigationInactiveDot" + i)).ToArray();
        }
        // The inventory tray's new-items badge (with its count) and staff badge, hidden until raised.
        InventoryTrayHUDView tray = Resources.Load<GameObject>("Screens/HudInventoryTray")?.GetComponent<InventoryTrayHUDView>();
        if (tray != null)
        {
            Child(tray.FloorObjectNotification.transform, "Count").AddComponent<UnityEngine.UI.Text>();
            tray.FloorObjectNotification.SetActive(false);
            tray.HumanResourceNotification.SetActive(false);
        }
        // The showdown HUD's options button, linked to its view's handler once the HUD is loaded.
        ShowdownHUDView showdown = Resources.Load<GameObject>("Screens/HudShowdown")?.GetComponent<ShowdownHUDView>();
        if (showdown != null) Child(showdown.transform, "OptionButton").AddComponent<ButtonIgloo>();
        ScreenManager.OnScreenLoaded -= WireSocialScreen;
        ScreenManager.OnScreenLoaded += WireSocialScreen;
        string templates = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1");
        // The help pages' images.
        if (templates != null && Directory.Exists(templates))
            foreach (string file in Directory.GetFiles(templates, "HelpPage*.json"))
                using (JsonDocument page = JsonDocument.Parse(File.ReadAllText(file)))
                    Asset("Textures/Help", page.RootElement.GetProperty("image").GetString(), typeof(Texture2D));
        string news = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1", "NewsConfiguration.json");
        if (news == null || !File.Exists(news)) return;
        using (JsonDocument configuration = JsonDocument.Parse(File.ReadAllText(news)))
        {
            string folder = configuration.RootElement.GetProperty("whatsNewImagesPath").GetString();
            Asset(folder, configuration.RootElement.GetProperty("whatsNewDefaultImage").GetString(), typeof(Texture2D));
            foreach (JsonElement entry in configuration.RootElement.GetProperty("whatsNewEntries").EnumerateArray())
                foreach (JsonElement image in entry.GetProperty("images").EnumerateArray())
                    Asset(folder, image.GetProperty("image").GetString(), typeof(Texture2D));
        }
    }

    private static GameObject Child(Transform aParent, string aName)
    {
        GameObject child = new GameObject(aName, typeof(RectTransform));
        child.transform.SetParent(aParent, false);
        return child;
    }

    /// <summary>The onClick link the prefab's author sets on a loaded screen's button: the showdown HUD's options button.</summary>
    private static void WireSocialScreen(RData aRData, UIScreen aScreen)
    {
        if (aScreen.GetComponent<ShowdownHUDView>() is ShowdownHUDView showdown)
            showdown.transform.Find("OptionButton").GetComponent<ButtonIgloo>().onClick.AddListener(showdown.OnOptionButtonClicked);
    }

    /// <summary>
    /// The analytics service's settings asset: placeholder keys and the addresses of the game server on this
    /// machine (the SDK's stand-in keeps the events it is given and sends nothing).
    /// </summary>
    private static DeltaDNAConfiguration BuildAnalyticsConfiguration()
    {
        return (DeltaDNAConfiguration)CreateAsset(typeof(DeltaDNAConfiguration), asset =>
        {
            Set(asset, "m_LiveEnvironmentKey", "live-environment-key");
            Set(asset, "m_DevEnvironmentKey", "dev-environment-key");
            Set(asset, "m_CollectURL", Server.BaseUrl + "/collect");
            Set(asset, "m_EngageURL", Server.BaseUrl + "/engage");
        });
    }
}
