/// <summary>
/// A page of the cheat console. Pages are shown in Priority order (lowest first); None marks a
/// cheat that is not on any page.
/// </summary>
public sealed class ECheatCategory
{
    public static readonly ECheatCategory None = new ECheatCategory("None", -1);
    public static readonly ECheatCategory General = new ECheatCategory("General", 0);
    public static readonly ECheatCategory User = new ECheatCategory("User", 1);
    public static readonly ECheatCategory Convention = new ECheatCategory("Convention", 2);
    public static readonly ECheatCategory HumanResource = new ECheatCategory("Human Resource", 3);
    public static readonly ECheatCategory Collectible = new ECheatCategory("Collectible", 4);
    public static readonly ECheatCategory Shop = new ECheatCategory("Shop", 5);
    public static readonly ECheatCategory Social = new ECheatCategory("Social", 6);
    public static readonly ECheatCategory Development = new ECheatCategory("Development", 7);

    private ECheatCategory(string aName, int aPriority)
    {
        Name = aName;
        Priority = aPriority;
    }

    /// <summary>The page title.</summary>
    public string Name { get; private set; }

    public int Priority { get; private set; }

    public override string ToString()
    {
        return Name;
    }
}
