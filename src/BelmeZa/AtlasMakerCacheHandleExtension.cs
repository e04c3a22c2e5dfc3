/*
 * Treats a handle as absent when the IsNullExt check reports it null or when it is the
 * NullAtlasMakerCacheHandle null object.
 */
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
    internal static class AtlasMakerCacheHandleExtension
    {
        internal static bool IsNullHandle<T>(this IAtlasMakerCacheHandle<T> aHandle) where T : class
        {
            return aHandle.IsNullExt() || aHandle is NullAtlasMakerCacheHandle<T>;
        }
    }
}
