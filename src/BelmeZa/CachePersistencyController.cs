/*
 * Reference-counted registry of which atlases, and which sprites within an atlas, must stay
 * cached. Its IsPersistent checks match the ones the cache handles make before unloading. Every
 * IAtlasIgloo overload resolves the atlas to the name of its AtlasData at the current best
 * resolution. When that name is null or empty it does nothing or returns false; otherwise it
 * defers to the string overload. Each SetPersistent adds one to a counter and each
 * RemovePersistency takes one away, so an entry stays persistent until removals match sets. Atlas
 * marks and sprite marks are separate: marking an atlas does not make IsPersistent(atlas, sprite)
 * true.
 */
using System.Collections.Generic;

namespace BelmeZa
{
    public class CachePersistencyController : ICachePersistencyController
    {
        /// <summary>
        /// Maps each atlas name to the number of outstanding atlas-level SetPersistent calls.
        /// </summary>
        private readonly PersistencyCounterMap<string> m_PersistentAtlases = new PersistencyCounterMap<string>();

        /// <summary>
        /// Maps each atlas name to its own counter map of sprite names. A map is created on the
        /// first sprite mark for that atlas and stays even when it empties, in which case it
        /// answers false.
        /// </summary>
        private readonly Dictionary<string, PersistencyCounterMap<string>> m_PersistentSprites =
            new Dictionary<string, PersistencyCounterMap<string>>();

        public void SetPersistent(IAtlasIgloo aAtlas)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            if (!string.IsNullOrEmpty(atlasName))
            {
                SetPersistent(atlasName);
            }
        }

        /// <summary>
        /// The string overloads do no empty check, so a null name throws from the dictionary.
        /// </summary>
        public void SetPersistent(string aAtlasName)
        {
            m_PersistentAtlases.Set(aAtlasName);
        }

        public void SetPersistent(IAtlasIgloo aAtlas, string aSpriteName)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            if (!string.IsNullOrEmpty(atlasName))
            {
                SetPersistent(atlasName, aSpriteName);
            }
        }

        public void SetPersistent(string aAtlasName, string aSpriteName)
        {
            PersistencyCounterMap<string> spriteMap;
            if (!m_PersistentSprites.TryGetValue(aAtlasName, out spriteMap))
            {
                spriteMap = new PersistencyCounterMap<string>();
                m_PersistentSprites.Add(aAtlasName, spriteMap);
            }
            spriteMap.Set(aSpriteName);
        }

        public void SetPersistent(IAtlasIgloo aAtlas, IList<string> aSpriteNames)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            if (!string.IsNullOrEmpty(atlasName))
            {
                SetPersistent(atlasName, aSpriteNames);
            }
        }

        /// <summary>
        /// A null or empty list does nothing. Duplicate names add one count each, so [a, a] needs
        /// two removals.
        /// </summary>
        public void SetPersistent(string aAtlasName, IList<string> aSpriteNames)
        {
            if (aSpriteNames == null || aSpriteNames.Count == 0)
            {
                return;
            }

            for (int i = 0; i < aSpriteNames.Count; i++)
            {
                SetPersistent(aAtlasName, aSpriteNames[i]);
            }
        }

        public void RemovePersistency(IAtlasIgloo aAtlas)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            if (!string.IsNullOrEmpty(atlasName))
            {
                RemovePersistency(atlasName);
            }
        }

        public void RemovePersistency(string aAtlasName)
        {
            m_PersistentAtlases.Remove(aAtlasName);
        }

        public void RemovePersistency(IAtlasIgloo aAtlas, string aSpriteName)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            if (!string.IsNullOrEmpty(atlasName))
            {
                RemovePersistency(atlasName, aSpriteName);
            }
        }

        /// <summary>
        /// Removing a sprite under an unknown atlas, or one that was never set, is ignored rather
        /// than going below zero.
        /// </summary>
        public void RemovePersistency(string aAtlasName, string aSpriteName)
        {
            PersistencyCounterMap<string> spriteMap;
            if (!m_PersistentSprites.TryGetValue(aAtlasName, out spriteMap))
            {
                return;
            }
            spriteMap.Remove(aSpriteName);
        }

        public void RemovePersistency(IAtlasIgloo aAtlas, IList<string> aSpriteNames)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            if (!string.IsNullOrEmpty(atlasName))
            {
                RemovePersistency(atlasName, aSpriteNames);
            }
        }

        public void RemovePersistency(string aAtlasName, IList<string> aSpriteNames)
        {
            if (aSpriteNames == null || aSpriteNames.Count == 0)
            {
                return;
            }

            for (int i = 0; i < aSpriteNames.Count; i++)
            {
                RemovePersistency(aAtlasName, aSpriteNames[i]);
            }
        }

        public bool IsPersistent(IAtlasIgloo aAtlas)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            return !string.IsNullOrEmpty(atlasName) && IsPersistent(atlasName);
        }

        public bool IsPersistent(string aAtlasName)
        {
            return m_PersistentAtlases.IsSet(aAtlasName);
        }

        public bool IsPersistent(IAtlasIgloo aAtlas, string aSpriteName)
        {
            string atlasName = GetCurrentAtlasName(aAtlas);
            return !string.IsNullOrEmpty(atlasName) && IsPersistent(atlasName, aSpriteName);
        }

        public bool IsPersistent(string aAtlasName, string aSpriteName)
        {
            PersistencyCounterMap<string> spriteMap;
            if (!m_PersistentSprites.TryGetValue(aAtlasName, out spriteMap))
            {
                return false;
            }
            return spriteMap.IsSet(aSpriteName);
        }

        /// <summary>
        /// The name follows ResolutionManager.BestResolutionIndex at call time. A set and a later
        /// remove on the same atlas cancel only if that index resolves to the same AtlasData name
        /// both times.
        /// </summary>
        private static string GetCurrentAtlasName(IAtlasIgloo aAtlas)
        {
            if (aAtlas == null)
            {
                return null;
            }

            AtlasData atlasData = aAtlas.GetAtlasData(ResolutionManager.BestResolutionIndex);
            return atlasData != null ? atlasData.name : null;
        }

        /// <summary>
        /// Multiset of entries: Set adds one, Remove subtracts one and drops the key at zero, and
        /// IsSet is true while the key exists. For example, Set(x), Set(x), Remove(x) leaves x set
        /// with a count of 1.
        /// </summary>
        private class PersistencyCounterMap<T>
        {
            private readonly Dictionary<T, int> m_EntryMap = new Dictionary<T, int>();

            public void Set(T aEntry)
            {
                if (!m_EntryMap.ContainsKey(aEntry))
                {
                    m_EntryMap.Add(aEntry, 1);
                }
                else
                {
                    m_EntryMap[aEntry]++;
                }
            }

            public void Remove(T aEntry)
            {
                if (m_EntryMap.ContainsKey(aEntry))
                {
                    var count = --m_EntryMap[aEntry];
                    if (count == 0)
                    {
                        m_EntryMap.Remove(aEntry);
                    }
                }
            }

            public bool IsSet(T aEntry)
            {
                return m_EntryMap.ContainsKey(aEntry);
            }
        }
    }
}
