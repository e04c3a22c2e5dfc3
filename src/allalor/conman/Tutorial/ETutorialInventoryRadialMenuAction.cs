namespace Allalor.ConMan.Tutorial
{
    /// <summary>
    /// What a tutorial step does with the inventory radial menu.
    /// </summary>
    public enum ETutorialInventoryRadialMenuAction
    {
        None,
        Open,
        Close
    }
}
