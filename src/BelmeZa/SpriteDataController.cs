/*
 * Tracks one atlas texture and either one sprite or one sprite state for a UI element, and tells
 * its owner when each is ready. LoadTexture, LoadSprite and LoadSpriteState either ask
 * AtlasMakerCache for usage-counted handles, finishing at once or on the handle's LoadComplete
 * event, or, with caching off, build the objects directly and finish at once. The TextureLoaded,
 * SpriteLoaded and SpriteStateLoaded hooks copy results into fields and invoke the callbacks given
 * to the constructor. Texture and sprite swaps keep the old handle until the new one completes,
 * and Release drops every handle the controller holds.
 */
namespace BelmeZa
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using BelmeZa.Extension.Dotnet;

    /// <summary>
    /// State controller for state variables needed in AtlasMakerCache delegates
    /// </summary>
    public class SpriteDataController
    {
        /// <summary>
        /// Called with no null check after every texture completion, so it must not be null.
        /// </summary>
        private readonly Action m_TextureLoadedCallback;
        /// <summary>
        /// Only one of these two is set, depending on which constructor ran; the other stays null
        /// and is invoked through SafeInvokeExt.
        /// </summary>
        private readonly Action<Sprite> m_SpriteLoadedCallback;

        private readonly Action<SpriteState> m_SpriteStateLoadedCallback;

        // Atlas instance we try to load the texture from.
        private IAtlasIgloo m_Atlas;

        // Texture caching handler
        private ITextureCacheHandle m_TextureHandle;

        // keep the reference to the cache handler while the new one is loading
        private ITextureCacheHandle m_PreviousTextureHandle;

        // Sprite caching handler
        private IAtlasMakerCacheHandle<Sprite> m_SpriteHandle;

        // keep the reference to the cache handler while the new one is loading
        private IAtlasMakerCacheHandle<Sprite> m_PreviousSpriteHandle;

        // Sprite State caching handler
        private SpriteStateLoader m_SpriteStateLoader;

        // Currently loaded sprite
        private Sprite m_Sprite;
        // Currently loaded sprite state
        private SpriteState m_SpriteState;

        /// <summary>
        /// Controller for a single sprite; LoadSprite results reach aSpriteLoadedCallback.
        /// </summary>
        public SpriteDataController(Action aTextureLoadedCallback, Action<Sprite> aSpriteLoadedCallback)
        {
            m_TextureLoadedCallback = aTextureLoadedCallback;
            m_SpriteLoadedCallback = aSpriteLoadedCallback;
        }

        /// <summary>
        /// Controller for a selectable's sprite state; LoadSpriteState results reach
        /// aSpriteStateLoadedCallback.
        /// </summary>
        public SpriteDataController(Action aTextureLoadedCallback, Action<SpriteState> aSpriteStateLoadedCallback)
        {
            m_TextureLoadedCallback = aTextureLoadedCallback;
            m_SpriteStateLoadedCallback = aSpriteStateLoadedCallback;
        }
        /// <summary>
        /// Per-type logger; LogWarning and LogError do nothing when it is null.
        /// </summary>
        private static readonly InternalLogWrapper s_Logger = global::Debug.GetInternalLogger(typeof(SpriteDataController));
        /// <summary>
        /// Set from the texture handle in TextureLoaded, or straight from the atlas entry when
        /// caching is off; Release clears it.
        /// </summary>
        public AtlasData AtlasData
        {
            get;
            private set;
        }

        /// <summary>
        /// Set together with AtlasData and cleared with it in Release.
        /// </summary>
        public Texture2D Texture { get; private set; }

        /// <summary>
        /// AtlasMakerCache hook
        /// </summary>
        internal virtual void TextureLoaded()
        {
            // Unsubscribing first means a handle that signals completion again cannot rerun this
            // hook. The previous handle is released only after the new texture is in place, so the
            // old texture stays usable until the swap finishes.
            if (m_TextureHandle.IsNotNullExt())
            {
                m_TextureHandle.LoadComplete -= TextureLoaded;
                AtlasData = m_TextureHandle.AtlasData;
                Texture = m_TextureHandle.CachedObject;
                ReleaseAtlasTexture(m_PreviousTextureHandle);
                m_PreviousTextureHandle = null;
            }

            // Runs even without a handle; the uncached path in LoadTexture relies on this after
            // setting AtlasData and Texture itself.
            m_TextureLoadedCallback();
        }

        /// <summary>
        /// AtlasMakerCache hook
        /// </summary>
        internal virtual void SpriteLoaded()
        {
            // Mirrors TextureLoaded: take the sprite from the new handle, then release the one
            // kept during the swap.
            if (m_SpriteHandle.IsNotNullExt())
            {
                m_SpriteHandle.LoadComplete -= SpriteLoaded;
                m_Sprite = m_SpriteHandle.CachedObject;
                ReleaseSprite(m_PreviousSpriteHandle);
                m_PreviousSpriteHandle = null;
            }

            m_SpriteLoadedCallback.SafeInvokeExt(m_Sprite);
        }

        /// <summary>
        /// AtlasMakerCache hook
        /// </summary>
        internal virtual void SpriteStateLoaded()
        {
            // Only copies the state; LoadSpriteState already released the earlier loader, so there
            // is no previous loader to drop here.
            if (m_SpriteStateLoader.IsNotNullExt())
            {
                m_SpriteStateLoader.LoadComplete -= SpriteStateLoaded;
                m_SpriteState = m_SpriteStateLoader.SpriteState;
            }

            m_SpriteStateLoadedCallback.SafeInvokeExt(m_SpriteState);
        }

        /// <summary>
        /// These release only the current handles; previous handles of a pending swap are released
        /// by the completion hooks or by Release().
        /// </summary>
        public void ReleaseAtlasTexture() { ReleaseAtlasTexture(m_TextureHandle); }
        public void ReleaseSprite() { ReleaseSprite(m_SpriteHandle); }

        /// <summary>
        /// Outside play mode the loader's handles are not released and only the completion
        /// subscription is removed. The field keeps its reference until Release or the next
        /// LoadSpriteState replaces it.
        /// </summary>
        public void ReleaseSpriteState()
        {
            if (m_SpriteStateLoader.IsNotNullExt())
            {
                if (Application.isPlaying) m_SpriteStateLoader.Release();
                m_SpriteStateLoader.LoadComplete -= SpriteStateLoaded;
            }
        }

        /// <summary>
        /// Fully releases the controller, no further loading are possible afterwards
        /// </summary>
        public void Release()
        {
            // Releases the handles, the previous ones of a pending swap too, before the fields are
            // cleared, because the release calls read those fields.
            ReleaseAtlasTexture();
            ReleaseAtlasTexture(m_PreviousTextureHandle);
            ReleaseSprite();
            ReleaseSprite(m_PreviousSpriteHandle);
            ReleaseSpriteState();
            Texture = null;
            AtlasData = null;
            m_Sprite = null;
            m_TextureHandle = null;
            m_PreviousTextureHandle = null;
            m_SpriteHandle = null;
            m_PreviousSpriteHandle = null;
            m_SpriteStateLoader = null;
        }

        /// <summary>
        /// Uses ResolutionManager.BestResolutionIndex as the resolution index.
        /// </summary>
        public bool LoadTexture(IAtlasIgloo aAtlas) { return LoadTexture(aAtlas, ResolutionManager.BestResolutionIndex); }

        /// <summary>
        /// Load atlas texture
        /// </summary>
        /// <param name="aAtlas">Atlas to load the texture of</param>
        /// <param name="aResolutionIndex">Atlas index to use</param>
        public bool LoadTexture(IAtlasIgloo aAtlas, int aResolutionIndex)
        {
            // Stored before the null check, so passing a null atlas also clears the remembered
            // atlas.
            m_Atlas = aAtlas;

            if (m_Atlas.IsNullExt())
            {
                LogError("{0}::LoadTexture() -- Atlas is null.", GetType());
                return false;
            }

            // Get atlasdata
            var lAtlasEntry = m_Atlas.GetEntry(aResolutionIndex);

            // A missing entry for the index fails the call before any handle is touched, so the
            // current texture stays in place.
            if (RData.IsNullOrEmpty(lAtlasEntry))
            {
                LogError("{0}::LoadTexture() -- Failed to find data for resolution {1} in atlas {2}.", GetType(), aResolutionIndex, m_Atlas.name);
                return false;
            }
            // Unsubscribe from the handle being replaced so that its later completion cannot
            // overwrite the new result. Example: texture A is shown; loading B keeps A as
            // previous; loading C before B completes releases B and keeps A; when C completes,
            // TextureLoaded releases A.
            if (m_TextureHandle != null) m_TextureHandle.LoadComplete -= TextureLoaded;
            // If a previous swap is still pending, the shown handle stays the previous one and the
            // pending one, never shown, is released.
            if (m_PreviousTextureHandle != null) ReleaseAtlasTexture(m_TextureHandle); else m_PreviousTextureHandle = m_TextureHandle;

            // A cached handle may already be loaded, in which case the hook runs before this
            // method returns; otherwise it runs on LoadComplete.
            if (AtlasMakerCacheManager.IsCachingEnabled)
            {
                m_TextureHandle = AtlasMakerCache.LoadAtlas(lAtlasEntry);

                if (m_TextureHandle.IsLoaded) TextureLoaded();
                else m_TextureHandle.LoadComplete += TextureLoaded;
            }
            else
            {
                // Warn only in the editor during play mode, and only when the
                // AtlasMakerCacheManager singleton is missing.
                if (Application.isEditor && Application.isPlaying)
                    if (!MonoSingleton<AtlasMakerCacheManager>.IsInstantiated)
                        LogCacheManagerNotInstanciated();
                // The entry's target is cast to AtlasData and its m_Texture target to Texture2D; a
                // target of another type throws InvalidCastException.
                AtlasData = (AtlasData)lAtlasEntry.target;
                Texture = (Texture2D)AtlasData.m_Texture.target;
                TextureLoaded();
            }


            // True means the load was started, not that the texture is ready; the callback signals
            // readiness.
            return true;
        }

        /// <summary>
        /// Requests a sprite for aSpriteData on aTexture with the given flips; the swap and
        /// completion flow matches LoadTexture.
        /// </summary>
        public bool LoadSprite(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip = false, bool aVerticalFlip = false)
        {
            if (aSpriteData.IsNullExt())
            {
                LogError("{0}::LoadSprite() -- SpriteData is null.", GetType());
                return false;
            }

            // Unity's implicit bool conversion rejects a destroyed texture as well as null.
            if (!aTexture)
            {
                LogError("{0}::LoadSprite() -- Texture is null.", GetType());
                return false;
            }

            // Same pending-swap rule as LoadTexture: the shown sprite handle is kept as previous
            // until a new one completes, and a handle replaced before completing is released.
            if (m_SpriteHandle != null) m_SpriteHandle.LoadComplete -= SpriteLoaded;
            if (m_PreviousSpriteHandle != null) ReleaseSprite(m_SpriteHandle); else m_PreviousSpriteHandle = m_SpriteHandle;

            if (AtlasMakerCacheManager.IsCachingEnabled)
            {
                m_SpriteHandle = AtlasMakerCache.LoadSprite(aSpriteData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip);

                // An already loaded handle runs SpriteLoaded before this method returns; otherwise
                // SpriteLoaded runs on completion.
                if (m_SpriteHandle.IsLoaded) SpriteLoaded();
                else m_SpriteHandle.LoadComplete += SpriteLoaded;
            }
            else
            {
                if (Application.isEditor && Application.isPlaying)
                    if (!MonoSingleton<AtlasMakerCacheManager>.IsInstantiated)
                        LogCacheManagerNotInstanciated();
                // Without caching each call creates a new sprite that no handle tracks.
                m_Sprite = ImageIglooUtils.CreateSprite(aSpriteData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip);
                SpriteLoaded();
            }

            return true;
        }

        /// <summary>
        /// Loads the highlighted, pressed and disabled sprites together through SpriteStateLoader,
        /// or creates them directly when caching is off.
        /// </summary>
        public bool LoadSpriteState(SpriteStateData aSpriteStateData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip = false, bool aVerticalFlip = false)
        {
            if (aSpriteStateData.IsNullExt())
            {
                LogError("{0}::LoadSprite() -- SpriteStateData is null.", GetType());
                return false;
            }

            if (!aTexture)
            {
                LogError("{0}::LoadSprite() -- Texture is null.", GetType());
                return false;
            }

            // The old loader is released up front instead of being kept during the swap, so the
            // previous state sprites can go before the new ones arrive.
            ReleaseSpriteState();

            if (AtlasMakerCacheManager.IsCachingEnabled)
            {
                // SpriteStateLoader.Load may finish inside the call, before LoadComplete has a
                // handler, so IsLoaded is checked here.
                m_SpriteStateLoader = SpriteStateLoader.Load(aSpriteStateData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip);

                if (m_SpriteStateLoader.IsLoaded) SpriteStateLoaded();
                else m_SpriteStateLoader.LoadComplete += SpriteStateLoaded;
            }
            else
            {
                if (Application.isEditor && Application.isPlaying)
                    if (!MonoSingleton<AtlasMakerCacheManager>.IsInstantiated)
                        LogCacheManagerNotInstanciated();
                // Each of the three sprites is created directly, and nothing tracks them for
                // release.
                m_SpriteState = new SpriteState
                {
                    highlightedSprite = ImageIglooUtils.CreateSprite(aSpriteStateData.HighlightedSpriteData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip),
                    pressedSprite = ImageIglooUtils.CreateSprite(aSpriteStateData.PressedSpriteData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip),
                    disabledSprite = ImageIglooUtils.CreateSprite(aSpriteStateData.DisabledSpriteData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip)
                };
                SpriteStateLoaded();
            }

            return true;
        }

        /// <summary>
        /// Load Sprite & overrides the sprite pivot
        /// </summary>
        public bool LoadSprite(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, Vector2 aPivotOverride)
        {
            if (aSpriteData.IsNullExt())
            {
                LogError("{0}::LoadSprite() -- SpriteData is null.", GetType());
                return false;
            }

            if (!aTexture)
            {
                LogError("{0}::LoadSprite() -- Texture is null.", GetType());
                return false;
            }

            // Same swap rule as the flip overload; this overload takes no flips and passes
            // aPivotOverride instead.
            if (m_SpriteHandle != null) m_SpriteHandle.LoadComplete -= SpriteLoaded;
            if (m_PreviousSpriteHandle != null) ReleaseSprite(m_SpriteHandle); else m_PreviousSpriteHandle = m_SpriteHandle;

            if (AtlasMakerCacheManager.IsCachingEnabled)
            {
                m_SpriteHandle = AtlasMakerCache.LoadSprite(aSpriteData, aTexture, aPixelPerUnit, aPivotOverride);

                if (m_SpriteHandle.IsLoaded) SpriteLoaded();
                else m_SpriteHandle.LoadComplete += SpriteLoaded;
            }
            else
            {
                if (Application.isEditor && Application.isPlaying)
                    if (!MonoSingleton<AtlasMakerCacheManager>.IsInstantiated)
                        LogCacheManagerNotInstanciated();
                m_Sprite = ImageIglooUtils.CreateSprite(aSpriteData, aTexture, aPixelPerUnit, aPivotOverride);
                SpriteLoaded();
            }

            return true;
        }

        /// <summary>
        /// Outside play mode the handle's usage count is left unchanged and only the completion
        /// subscription is removed; null handles are ignored.
        /// </summary>
        private void ReleaseAtlasTexture(ITextureCacheHandle aTextureHandle)
        {
            if (aTextureHandle.IsNotNullExt())
            {
                if (Application.isPlaying) aTextureHandle.Release();
                aTextureHandle.LoadComplete -= TextureLoaded;
            }
        }

        /// <summary>
        /// Same rule as ReleaseAtlasTexture, applied to sprite handles.
        /// </summary>
        private void ReleaseSprite(IAtlasMakerCacheHandle<Sprite> aSpriteHandle)
        {
            if (aSpriteHandle.IsNotNullExt())
            {
                if (Application.isPlaying) aSpriteHandle.Release();
                aSpriteHandle.LoadComplete -= SpriteLoaded;
            }
        }

        /// <summary>
        /// The message names the AtlasMakerCacheManager type through its string form.
        /// </summary>
        private static void LogCacheManagerNotInstanciated()
        {
            LogWarning(
                "WARNING:: Missing instance of \"{0}\". Make sure it's instantiated in your scene otherwise this will crash outside the editor.",
                typeof(AtlasMakerCacheManager));
        }

        /// <summary>
        /// Format-style wrappers that drop the message when no logger was obtained.
        /// </summary>
        static void LogWarning(string aMessage, params object[] aArguments)
        {
            if (s_Logger == null)
                return;

            s_Logger.WarnFormat(aMessage, aArguments);
        }

        static void LogError(string aMessage, params object[] aArguments)
        {
            if (s_Logger == null)
                return;

            s_Logger.ErrorFormat(aMessage, aArguments);
        }
    }
}
