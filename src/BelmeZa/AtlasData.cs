using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Class holding atlas information.
    /// </summary>
    public class AtlasData : ScriptableObject
    {
        /// <summary>
        /// Fallback pixels-per-unit used when an atlas does not set its own.
        /// </summary>
        public const int DEFAULT_PIXEL_PER_UNIT = 100;

        public RData m_Texture;
        public int m_PixelUnits = DEFAULT_PIXEL_PER_UNIT;
        public string m_AtlasConfig = string.Empty;
        public string m_PackerType = string.Empty;
        public AtlasGenerationState m_State;

        public List<SpriteData> m_Sprites = new List<SpriteData>();

        /// <summary>
        /// It's only instance where we modify the object at runtime.
        /// This is used to convert a list search to a Key-Value search.
        /// </summary>
        private Dictionary<string, SpriteData> m_SpriteMap;

        public AtlasData()
        {

        }

        /// <summary>
        /// Find a SpriteData with a name, in the loaded atlas. @Nullable
        /// </summary>
        public SpriteData FindSpriteData(string aName)
        {
            SpriteData aData;

            if (string.IsNullOrEmpty(aName)) {
                return null;
            }

            // The editor searches the list every time, so edits to m_Sprites show at once; players
            // build the map once and later list changes go unseen.
            if (Application.isEditor) {
                return m_Sprites.Find(aX => aX.m_Name == aName);
            }
            else {
                if (m_SpriteMap == null) {
                    m_SpriteMap = new Dictionary<string, SpriteData>();
                    foreach (SpriteData jData in m_Sprites) {
                        // Add throws when two sprites share a name, so names must be unique in a
                        // player build.
                        m_SpriteMap.Add(jData.m_Name, jData);
                    }
                }
                m_SpriteMap.TryGetValue(aName, out aData);
                return aData;
            }
        }

    }
}
