using BelmeZa;

/// <summary>
/// Universal atlasIgloo that inherit AbstractAtlasIgloo with the expansion of enum EScreenResolution
/// </summary>
public class AtlasIgloo : AbstractAtlasIgloo<EScreenResolution>
{
}
