/// <summary>
/// Differentiate the list of scene available.
/// </summary>
public enum EScene : byte
{
    /// <summary>
    /// Unknown value.
    /// </summary>
    [SceneAttribute("EmptyScene", null)]
    None = 0,

    /// <summary>
    /// The MainMenu.
    /// </summary>
    [SceneAttribute("GameMenu", null)]
    GameMenu,

    /// <summary>
    /// The Convention.
    /// </summary>
    [SceneAttribute("Convention", typeof(ConventionScenePreloader))]
    Convention,
}
