/*
 * While this behaviour lives, it marks an atlas and a list of its sprite names as persistent in
 * AtlasMakerCache. Registration happens only if caching is enabled at Awake. OnDestroy removes
 * exactly the pair that was registered.
 */
using UnityEngine;

namespace BelmeZa
{
    public abstract class AbstractPersistentCacheBehaviour<T> : MonoBehaviour where T : class, IAtlasIgloo
    {
        public abstract T Atlas { get; protected set; }
        public string[] m_SpriteNames;

        private bool m_IsRegistered;
        private T m_RegisteredAtlas;
        private string[] m_RegisteredSpriteNames;

        #region PUBLIC METHODS
        public IAtlasIgloo GetAtlas
        {
            get
            {
                return Atlas;
            }
        }

        public void SetAtlas(IAtlasIgloo aAtlas)
        {
            // Assigning the current atlas is ignored. An atlas that is not a T becomes null
            // through the as cast.
            if (aAtlas == Atlas)
                return;

            Atlas = aAtlas as T;
        }
        #endregion

        #region MONO METHODS
        private void Awake()
        {
            // Registration happens only when caching is on at Awake, and OnDestroy removes only
            // the Atlas and names registered here.
            if (!AtlasMakerCacheManager.IsCachingEnabled)
                return;

            AtlasMakerCache.CachePersistency.SetPersistent(Atlas, m_SpriteNames);
            // The atlas reference and name array are saved, so OnDestroy removes the same pair
            // even if Atlas or m_SpriteNames are reassigned later.
            m_RegisteredAtlas = Atlas;
            m_RegisteredSpriteNames = m_SpriteNames;
            m_IsRegistered = true;
        }

        private void OnDestroy()
        {
            if (!m_IsRegistered)
                return;

            AtlasMakerCache.CachePersistency.RemovePersistency(m_RegisteredAtlas, m_RegisteredSpriteNames);
        }
        #endregion
    }
}
