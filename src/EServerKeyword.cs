/// <summary>
/// Keywords the game status server can send (GameStatusData.Keywords, comma separated); each value
/// must match the server's text exactly.
/// </summary>
public static class EServerKeyword
{
    /// <summary>Load the templates shipped with the build before (or instead of) the online ones.</summary>
    public const string LocalTemplates = "LocalTemplates";

    /// <summary>Delete the downloaded templates once after an app update.</summary>
    public const string WipeTemplates = "WipeTemplates";
}
