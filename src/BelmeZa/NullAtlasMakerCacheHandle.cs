/*
 * Null-object handle. Release and IncreaseCount do nothing, it never holds an object and reports
 * the Null state, and Load only waits one frame without raising LoadComplete.
 */
using System;
using System.Collections;

namespace BelmeZa
{
    internal class NullAtlasMakerCacheHandle<T> : IAtlasMakerCacheHandle<T> where T : class
    {
        public event Action LoadComplete;

        public void Release()
        {
            //do nothing
        }

        public void IncreaseCount()
        {
            //do nothing
        }

        public T CachedObject => null;

        public bool IsLoaded => false;

        public AtlasMakerCacheState State => AtlasMakerCacheState.Null;

        public IEnumerator Load()
        {
            yield return null;
        }
    }
}
