/*
 * Exposes the name used for the main resolution reference.
 */
namespace BelmeZa.AtlasMaker.Bridge
{
    public interface IResolution
    {
        string MainResolutionReferenceName { get; }
    }
}
