// The start's part in the convention's news, options and social screens (stand-in for the engine's player): not the
// game's code. It gives their prefabs what an author sets in the inspector (lists, wired buttons) and lists the
// assets they load by path.
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static partial class GameBoot
{
    /// <summary>
    /// The What's New popup's five navigation dots (and their inactive marks), the inventory tray's badges, and
    /// the news images the popup loads.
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
}
