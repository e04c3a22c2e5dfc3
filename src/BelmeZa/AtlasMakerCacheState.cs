/*
 * States of a cache handle; sprite handles go Loading, Loaded, then Null once unloaded.
 */
namespace BelmeZa
{
    internal enum AtlasMakerCacheState
    {
        Loading,
        Loaded,
        Error,
        Null
    }
}
