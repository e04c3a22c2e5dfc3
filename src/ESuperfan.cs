/// <summary>
/// Define the type of Superfans.
/// </summary>
public enum ESuperfan : byte
{
    /// <summary>
    /// Undefined
    /// </summary>
    None = 0,

    /// <summary>
    /// TerriPirates Superfan
    /// </summary>
    LordOfTheSeth,

    /// <summary>
    /// Jurassic Horde Superfan
    /// </summary>
    RustyPants,

    /// <summary>
    /// Zombie Apocalypse Superfan
    /// </summary>
    GlennSmeary,

    /// <summary>
    /// FallOut Superfan
    /// </summary>
    FlamingAHoal,

    /// <summary>
    /// Sleepy Hollow Superfan.
    /// </summary>
    AssistantPrincipalLewis,

    /// <summary>
    /// Sevk SmartGuys Superfan.
    /// </summary>
    Prelene,

    /// <summary>
    /// Apex Renegades Superfan.
    /// </summary>
    BrandyGentile,

    /// <summary>
    /// Castlevamp Superfan.
    /// </summary>
    ScaryBarry,

    /// <summary>
    /// NukaSoft Superfan.
    /// </summary>
    JessicaTheGreat,

    /// <summary>
    /// Catgirl Superfan.
    /// </summary>
    SakuraAi,

    /// <summary>
    /// Nerds of Glory Superfan.
    /// </summary>
    RichardTrimmings,

    /// <summary>
    /// Kaptain Kool Superfan.
    /// </summary>
    TarraTina,
}
