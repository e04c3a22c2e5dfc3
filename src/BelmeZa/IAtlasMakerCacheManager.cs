/*
 * Cache manager contract: runs a coroutine and clears the cache.
 */
namespace BelmeZa
{
    using System.Collections;

    public interface IAtlasMakerCacheManager
    {
        void Coroutine(IEnumerator aEnumerator);
        void ClearCache();
    }
}
