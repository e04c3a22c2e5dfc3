namespace Allalor.ConMan.Tutorial
{
    /// <summary>
    /// The criteria a tutorial step can use to pick a convention floor object; each value is one
    /// bit of TargetConventionFloorObjectDependency.SelectionMask.
    /// </summary>
    [System.Flags]
    public enum EConferenceElementSelectionType
    {
        ByTag = 1 << 0,
        ByLayer = 1 << 1,
        ByName = 1 << 2,
        ByID = 1 << 3,
        ByBoothTheme = 1 << 4,
        ByBoothType = 1 << 5
    }
}
