/*
 * Scene singleton that bridges the static AtlasMakerCache to a live MonoBehaviour. On Init it
 * registers itself and a new CachePersistencyController with that cache. After that it runs the
 * cache's coroutines and forwards cache clearing to it.
 */
using System.Collections;
using UnityEngine;

namespace BelmeZa
{
    [AllalorManager]
    public class AtlasMakerCacheManager : MonoSingleton<AtlasMakerCacheManager>, IAtlasMakerCacheManager
    {
        /// <summary>
        /// False in edit mode, and also false until the singleton has been instantiated.
        /// </summary>
        public static bool IsCachingEnabled => IsInstantiated && Application.isPlaying;

        public static ICachePersistencyController CachePersistency => AtlasMakerCache.CachePersistency;

        protected override void Init()
        {
            AtlasMakerCache.SetCacheManager(this);
            AtlasMakerCache.SetCachePersistencyController(new CachePersistencyController());
        }

        /// <summary>
        /// Coroutines started here run on this object, so they are tied to its lifetime.
        /// </summary>
        public void Coroutine(IEnumerator aEnumerator)
        {
            StartCoroutine(aEnumerator);
        }

        public void ClearCache()
        {
            AtlasMakerCache.ClearCache();
        }
    }
}
