namespace Allalor.ConMan.Tutorial
{
    /// <summary>
    /// Direction the tutorial pointer (hand/arrow) points to from its target.
    /// </summary>
    public enum ETutorialPointerOrientation
    {
        North,
        NorthEast,
        East,
        SouthEast,
        South,
        SouthWest,
        West,
        NorthWest
    }
}
