/// <summary>
/// Static pass-through that reads and writes two blocker flags on the showdown HUD controller,
/// fetched from the HUD manager on every access. If that screen is not a ShowdownHUDController, the
/// cast throws; if it is null, the property access throws.
/// </summary>
public static class HUDBlockerUtil
{
    #region Public Properties

    public static bool BlockerActive
    {
        get
        {
            return HUD.BlockerActive;
        }
        set
        {
            HUD.BlockerActive = value;
        }
    }

    public static bool ConBagBlockerActive
    {
        get
        {
            return HUD.ConBagBlockerActive;
        }
        set
        {
            HUD.ConBagBlockerActive = value;
        }
    }

    #endregion Public Properties

    #region Private Properties

    static ShowdownHUDController HUD
    {
        get
        {
            return (ShowdownHUDController)HUDManager.Instance.GetHudScreen(EScreen.HudShowdown);
        }
    }

    #endregion Private Properties
}
