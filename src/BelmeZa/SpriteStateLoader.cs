/*
 * Loads the highlighted, pressed and disabled sprites of a selectable's SpriteState through
 * AtlasMakerCache and reports when all present ones are ready. SpriteStateData carries the three
 * sprite data; Load fills one handle slot for each non-null entry and puts the shared NullHandle
 * in the rest. Each handle completion rechecks IsLoaded and raises LoadComplete once every real
 * handle is loaded, and the SpriteState property builds the result from the handles' cached
 * sprites.
 */
namespace BelmeZa
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using BelmeZa.Extension.Dotnet;

    public struct SpriteStateData
    {
        public SpriteData HighlightedSpriteData { get; set; }

        public SpriteData PressedSpriteData { get; set; }

        public SpriteData DisabledSpriteData { get; set; }
    }

    internal class SpriteStateLoader
    {
        /// <summary>
        /// A public delegate field, so owners add and remove handlers with += and -=.
        /// </summary>
        public Action LoadComplete;

        private SpriteStateData m_SpriteStateData;
        private Texture2D m_Texture;
        private readonly float m_PixelPerUnit;
        private readonly bool m_HorizontalFlip;
        private readonly bool m_VerticalFlip;

        /// <summary>
        /// Slot 0 is highlighted, 1 is pressed and 2 is disabled; SpriteState reads them in that
        /// order.
        /// </summary>
        private readonly IAtlasMakerCacheHandle<Sprite>[] m_SpriteStateHandles = new IAtlasMakerCacheHandle<Sprite>[3];

        /// <summary>
        /// Empty slots hold this shared instance instead of null; IsLoaded skips slots for which
        /// IsNullHandle() holds.
        /// </summary>
        public static readonly NullAtlasMakerCacheHandle<Sprite> NullHandle = new NullAtlasMakerCacheHandle<Sprite>();

        private SpriteStateLoader(SpriteStateData aSpriteStateData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip, bool aVerticalFlip)
        {
            m_SpriteStateData = aSpriteStateData;
            m_Texture = aTexture;
            m_PixelPerUnit = aPixelPerUnit;
            m_HorizontalFlip = aHorizontalFlip;
            m_VerticalFlip = aVerticalFlip;
        }

        /// <summary>
        /// Loading starts inside this call, when LoadComplete cannot have handlers yet, so a caller
        /// must check IsLoaded after it returns, as SpriteDataController does.
        /// </summary>
        public static SpriteStateLoader Load(SpriteStateData aSpriteStateData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip, bool aVerticalFlip)
        {
            var lSpriteStateLoader = new SpriteStateLoader(aSpriteStateData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip);
            lSpriteStateLoader.Load();

            return lSpriteStateLoader;
        }

        private void Load()
        {
            m_SpriteStateHandles.InitializeExt(NullHandle);

            if (m_SpriteStateData.HighlightedSpriteData.IsNotNullExt())
                m_SpriteStateHandles[0] = AtlasMakerCache.LoadSprite(m_SpriteStateData.HighlightedSpriteData, m_Texture, m_PixelPerUnit, m_HorizontalFlip, m_VerticalFlip);

            if (m_SpriteStateData.PressedSpriteData.IsNotNullExt())
                m_SpriteStateHandles[1] = AtlasMakerCache.LoadSprite(m_SpriteStateData.PressedSpriteData, m_Texture, m_PixelPerUnit, m_HorizontalFlip, m_VerticalFlip);

            if (m_SpriteStateData.DisabledSpriteData.IsNotNullExt())
                m_SpriteStateHandles[2] = AtlasMakerCache.LoadSprite(m_SpriteStateData.DisabledSpriteData, m_Texture, m_PixelPerUnit, m_HorizontalFlip, m_VerticalFlip);

            // If every handle is already loaded, completion is immediate; otherwise each
            // unfinished handle calls SpriteStateLoaded, which raises LoadComplete once the last
            // one finishes.
            if (IsLoaded) LoadComplete.SafeInvokeExt();
            else
            {
                for (int i = 0; i < 3; ++i)
                    if (!m_SpriteStateHandles[i].IsLoaded)
                        m_SpriteStateHandles[i].LoadComplete += SpriteStateLoaded;
            }
        }

        public void Release()
        {
            m_Texture = null;
            ReleaseHandlers();
        }

        private void ReleaseHandlers()
        {
            for (int i = 0; i < 3; ++i)
                if (m_SpriteStateHandles[i].IsNotNullExt())
                {
                    m_SpriteStateHandles[i].Release();
                    m_SpriteStateHandles[i].LoadComplete -= SpriteStateLoaded;
                }
            // Slots go back to NullHandle, so a later SpriteState or IsLoaded reads no released
            // handle.
            m_SpriteStateHandles.InitializeExt(NullHandle);
        }

        public SpriteState SpriteState
        {
            get
            {
                return new SpriteState
                {
                    highlightedSprite = m_SpriteStateHandles[0].CachedObject,
                    pressedSprite = m_SpriteStateHandles[1].CachedObject,
                    disabledSprite = m_SpriteStateHandles[2].CachedObject
                };
            }
        }

        /// <summary>
        /// Null slots count as loaded, so a state whose three sprite data are all null is loaded at
        /// once.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                for (int i = 0; i < 3; ++i)
                    if (!m_SpriteStateHandles[i].IsNullHandle() && !m_SpriteStateHandles[i].IsLoaded)
                        return false;

                return true;
            }
        }

        private void SpriteStateLoaded()
        {
            if (IsLoaded) LoadComplete.SafeInvokeExt();
        }
    }
}
