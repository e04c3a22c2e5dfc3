/*
 * Null-object texture handle that also reports no AtlasData.
 */
using UnityEngine;

namespace BelmeZa
{
    internal class NullTextureCacheHandle : NullAtlasMakerCacheHandle<Texture2D>, ITextureCacheHandle
    {
        public AtlasData AtlasData => null;
    }
}
