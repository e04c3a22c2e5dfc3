namespace BelmeZa
{
    using UnityEngine;

    /// <summary>
    /// Texture cache handler
    /// </summary>
    internal interface ITextureCacheHandle : IAtlasMakerCacheHandle<Texture2D>
    {
        /// <summary>
        /// The atlas data that goes with the cached texture.
        /// </summary>
        AtlasData AtlasData { get; }
    }
}
