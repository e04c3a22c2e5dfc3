/// <summary>
/// Category of a booth template, read from the same number as its boothType (after the
/// EBoothType values). WALL is the category of the items placed against the convention walls.
/// </summary>
public enum ECategoryType
{
    WALL = 7
}
