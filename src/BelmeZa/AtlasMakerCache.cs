/*
 * Callers ask for an atlas texture or a sprite, and each request is checked, matched to a handle
 * that is found or created, started loading through the cache manager's coroutine when that handle
 * is new or has failed, and then counted. Sprite handles are grouped per SpriteData into storages,
 * with flip variants in one dictionary and pivot variants in another. The storage class is picked
 * on first use, by border for flips and always the pivot storage for renderers. SetCacheManager
 * must run before any load, or every Load returns a null handle. ClearCache drops all three maps
 * at once.
 */
using System;
using UnityEngine;
using BelmeZa.Extension;
using BelmeZa.Extension.Dotnet;
using BelmeZa.CommonInterface.RData;
using System.Text;
using BelmeZa.Logging;
using System.Collections.Generic;
using System.Diagnostics;

namespace BelmeZa
{
    /// <summary>
    /// Process-wide cache of atlas textures and the sprites cut from them, keyed by atlas data and
    /// sprite data; every Load call adds one reference to the returned handle, which the caller
    /// must release.
    /// </summary>
    static class AtlasMakerCache
    {

        #region PRIVATE

        /// <summary>
        /// Set once in the static constructor to the type's full name and used as the tag on every
        /// log line here.
        /// </summary>
        private static readonly string LOGGER_TAG;

        /// <summary>
        /// The two sprite maps keep their variations apart: flip variants for UI images, pivot
        /// variants for sprite renderers.
        /// </summary>
        private static readonly Dictionary<IRData, AtlasMakerCacheTextureHandle> s_TextureHandles;
        /// <summary>
        /// One storage per SpriteData, holding only AtlasMakerCacheSpriteHandle objects added by
        /// the flip lookup; the storage class depends on whether the first requested sprite data
        /// had a border.
        /// </summary>
        private static readonly Dictionary<SpriteData, ICacheSpriteHandleStorage> s_SpriteVariationHandles;
        /// <summary>
        /// Always holds PivotOverrideSpriteStorage instances, each filled only with
        /// SpriteRendererCacheSpriteHandle objects.
        /// </summary>
        private static readonly Dictionary<SpriteData, ICacheSpriteHandleStorage> s_SpriteRendererVariationHandles;

        /// <summary>
        /// Stays null until SetCachePersistencyController is called; this class only stores it and
        /// hands it out.
        /// </summary>
        private static ICachePersistencyController s_CachePersistency;

        /// <summary>
        /// Stays null until SetCacheManager runs; each Load checks it first because loading runs as
        /// its coroutines.
        /// </summary>
        private static IAtlasMakerCacheManager s_CacheManagerInstance;

        /// <summary>
        /// Runs once before the first member access, so the dictionaries exist for any call,
        /// including ClearCache before any load.
        /// </summary>
        static AtlasMakerCache()
        {
            LOGGER_TAG = typeof(AtlasMakerCache).ToString();

            s_TextureHandles = new Dictionary<IRData, AtlasMakerCacheTextureHandle>();
            s_SpriteVariationHandles = new Dictionary<SpriteData, ICacheSpriteHandleStorage>();
            s_SpriteRendererVariationHandles = new Dictionary<SpriteData, ICacheSpriteHandleStorage>();
        }

        #endregion PRIVATE

        #region INTERNAL

        /// <summary>
        /// Returns whatever was last set, or null if nothing was.
        /// </summary>
        internal static ICachePersistencyController CachePersistency
        {
            get
            {
                return s_CachePersistency;
            }
        }

        /// <summary>
        /// A later call replaces the manager used for new loads, and handles already cached stay as
        /// they are; passing null makes every later load return a null handle.
        /// </summary>
        internal static void SetCacheManager(IAtlasMakerCacheManager aCacheManager)
        {
            s_CacheManagerInstance = aCacheManager;
        }

        internal static void SetCachePersistencyController(ICachePersistencyController aCachePersistencyController)
        {
            s_CachePersistency = aCachePersistencyController;
        }

        #endregion INTERNAL

        #region PUBLIC

        /// <summary>
        /// Two callers loading the same atlas share one handle: the first creates it in state Null,
        /// starts its load and brings the count to 1; the second finds it already past Null, starts
        /// nothing and brings the count to 2.
        /// </summary>
        public static ITextureCacheHandle LoadAtlas(IRData aAtlasData)
        {
            // Loading runs as a coroutine on the manager, so without one nothing could load; a
            // null handle is returned so callers need no null check.
            if (s_CacheManagerInstance.IsNullExt())
            {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, string.Format("ERROR:: Missing instance of \"{0}\". Make sure it's instantiated in your scene. Cannot load requested atlas.", typeof(AtlasMakerCacheManager)));
                return new NullTextureCacheHandle();
            }

            // Checked after the manager, so a missing manager is reported first even when the
            // atlas is also null.
            if (RData.IsNullOrEmpty(aAtlasData)) {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, "ERROR:: Provided atlas is null.");
                return new NullTextureCacheHandle();
            }

            AtlasMakerCacheTextureHandle aHandle;
            // The lookup uses the IRData key's Equals and GetHashCode, so equal atlas data shares
            // one handle.
            if (!s_TextureHandles.TryGetValue(aAtlasData, out aHandle)) {
                aHandle = new AtlasMakerCacheTextureHandle(aAtlasData);
                s_TextureHandles.Add(aAtlasData, aHandle);
            }

            // A handle that is already loading or loaded is shared as it is; only new or failed
            // handles start loading again.
            if (aHandle.State == AtlasMakerCacheState.Null || aHandle.State == AtlasMakerCacheState.Error) {
                s_CacheManagerInstance.Coroutine(aHandle.Load());
            }

            // The count goes up even for a handle still loading, so each caller owns exactly one
            // reference.
            aHandle.IncreaseCount();

            return aHandle;
        }

        /// <summary>
        /// The flips default to false, so a plain call asks for the unflipped variant of the
        /// sprite.
        /// </summary>
        public static IAtlasMakerCacheHandle<Sprite> LoadSprite(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip = false, bool aVerticalFlip = false)
        {
            if (s_CacheManagerInstance.IsNullExt())
            {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, string.Format("ERROR:: Missing instance of \"{0}\". Make sure it's instantiated in your scene. Cannot load requested sprite.", typeof(AtlasMakerCacheManager)));
                return new NullAtlasMakerCacheHandle<Sprite>();
            }

            if (aSpriteData.IsNullExt()) {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, "ERROR:: Provided SpriteData is null.");
                return new NullAtlasMakerCacheHandle<Sprite>();
            }
            if (aTexture.IsNullExt()) {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, "ERROR:: Provided Texture2D is null.");
                return new NullAtlasMakerCacheHandle<Sprite>();
            }

            // Returns the cached variant with the same flips, or a new handle already added to the
            // storage with the given texture and pixels per unit.
            AtlasMakerCacheSpriteHandle aHandle = FindOrCreateSpriteHandle(aSpriteData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip);
            if (aHandle.State == AtlasMakerCacheState.Null || aHandle.State == AtlasMakerCacheState.Error) {
                // The texture is replaced only when reloading, so a loaded sprite keeps the
                // texture it was cut from.
                aHandle.Texture = aTexture;
                 s_CacheManagerInstance.Coroutine(aHandle.Load());
            }

            aHandle.IncreaseCount();

            return aHandle;
        }

        /// <summary>
        /// Same flow as the flip overload, but variants are told apart by pivot alone and kept in
        /// the renderer map.
        /// </summary>
        public static IAtlasMakerCacheHandle<Sprite> LoadSprite(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, Vector2 aPivotOverride)
        {
            if (s_CacheManagerInstance.IsNullExt())
            {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, string.Format("ERROR:: Missing instance of \"{0}\". Make sure it's instantiated in your scene. Cannot load requested sprite.", typeof(AtlasMakerCacheManager)));
                return new NullAtlasMakerCacheHandle<Sprite>();
            }

            if (aSpriteData.IsNullExt()) {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, "ERROR:: Provided SpriteData is null.");
                return new NullAtlasMakerCacheHandle<Sprite>();
            }
            if (aTexture.IsNullExt()) {
                BelmeZa.Logging.Debug.logger.LogError(LOGGER_TAG, "ERROR:: Provided Texture2D is null.");
                return new NullAtlasMakerCacheHandle<Sprite>();
            }

            // The pivot storage only ever holds SpriteRendererCacheSpriteHandle, which makes this
            // cast hold.
            SpriteRendererCacheSpriteHandle aHandle = (SpriteRendererCacheSpriteHandle)FindOrCreateSpriteHandle(aSpriteData, aTexture, aPixelPerUnit, aPivotOverride);
            if (aHandle.State == AtlasMakerCacheState.Null || aHandle.State == AtlasMakerCacheState.Error) {
                aHandle.Texture = aTexture;
                s_CacheManagerInstance.Coroutine(aHandle.Load());
            }

            aHandle.IncreaseCount();

            return aHandle;
        }

        /// <summary>
        /// Releases every texture handle, flip variation and pivot variation whatever their counts.
        /// </summary>
        public static void ClearCache()
        {
            // Each handle is released once whatever its count, and the map is emptied afterwards,
            // so a later Load builds fresh handles even if callers still hold the old ones.
            foreach (AtlasMakerCacheTextureHandle jHandle in s_TextureHandles.Values) {
                jHandle.Release();
            }
            s_TextureHandles.Clear();

            foreach (ICacheSpriteHandleStorage jHandles in s_SpriteVariationHandles.Values) {
                jHandles.ReleaseAll();
            }
            s_SpriteVariationHandles.Clear();

            foreach (ICacheSpriteHandleStorage jHandles in s_SpriteRendererVariationHandles.Values) {
                jHandles.ReleaseAll();
            }
            s_SpriteRendererVariationHandles.Clear();
        }

        #endregion PUBLIC

        /// <summary>
        /// Looks up a flip variant in the storage for this sprite data, creating the storage and
        /// the handle as needed.
        /// </summary>
        private static AtlasMakerCacheSpriteHandle FindOrCreateSpriteHandle(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip, bool aVerticalFlip)
        {
            ICacheSpriteHandleStorage aHandleStorage;

            // The storage type is fixed by the first request for a sprite data; later requests
            // reuse that storage.
            Type aHandleStorageType = aSpriteData.HasBorder ? typeof(WithBorderSpriteStorage) : typeof(NoBorderSpriteStorage);
            // This path has no pivot, so Vector2.zero fills the pivot argument of the shared
            // lookup.
            AbstractAtlasMakerCacheHandle<Sprite> aHandle = TryFindSpriteHandle(aHandleStorageType, s_SpriteVariationHandles, aSpriteData, aHorizontalFlip, aVerticalFlip, Vector2.zero, out aHandleStorage);
            if (aHandle == null) {
                aHandle = new AtlasMakerCacheSpriteHandle(aSpriteData, aTexture, aPixelPerUnit, aHorizontalFlip, aVerticalFlip);
                aHandleStorage.Add(aHandle);
            }
            // The cast holds because this map only receives handles created on the line above.
            return (AtlasMakerCacheSpriteHandle)aHandle;
        }

        /// <summary>
        /// Flips are always false here; only the pivot tells variants apart.
        /// </summary>
        private static AbstractAtlasMakerCacheHandle<Sprite> FindOrCreateSpriteHandle(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, Vector2 aPivotOverride)
        {
            ICacheSpriteHandleStorage aHandleStorage;

            // The type argument fixes the storage to PivotOverrideSpriteStorage whenever this
            // sprite data is new to the renderer map.
            AbstractAtlasMakerCacheHandle<Sprite> aHandle = TryFindSpriteHandle<PivotOverrideSpriteStorage>(s_SpriteRendererVariationHandles, aSpriteData, false, false, aPivotOverride, out aHandleStorage);
            if (aHandle == null) {
                aHandle = new SpriteRendererCacheSpriteHandle(aSpriteData, aTexture, aPixelPerUnit, aPivotOverride);
                aHandleStorage.Add(aHandle);
            }
            return aHandle;
        }

        /// <summary>
        /// A null result covers two cases, a storage created just now and a storage with no
        /// matching variant; both leave aHandleStorage set for the caller to add to.
        /// </summary>
        private static AbstractAtlasMakerCacheHandle<Sprite> TryFindSpriteHandle(Type aHandleStorageType, Dictionary<SpriteData, ICacheSpriteHandleStorage> aCache, SpriteData aSpriteData, bool aHorizontalFlip, bool aVerticalFlip, Vector2 aPivotOverride, out ICacheSpriteHandleStorage aHandleStorage)
        {
            AbstractAtlasMakerCacheHandle<Sprite> aHandle = null;

            // A new storage is empty, so the lookup is skipped and a null handle means the caller
            // must create and add one.
            if (!aCache.TryGetValue(aSpriteData, out aHandleStorage)) {
                // The storage type is created through its public parameterless constructor.
                aHandleStorage = Activator.CreateInstance(aHandleStorageType) as ICacheSpriteHandleStorage;
                aCache.Add(aSpriteData, aHandleStorage);
            }
            else {
                aHandle = aHandleStorage.Find(aHorizontalFlip, aVerticalFlip, aPivotOverride);
            }
            return aHandle;
        }

        /// <summary>
        /// Lets the storage type be named at compile time instead of passing a Type value.
        /// </summary>
        private static AbstractAtlasMakerCacheHandle<Sprite> TryFindSpriteHandle<T>(Dictionary<SpriteData, ICacheSpriteHandleStorage> aCache, SpriteData aSpriteData, bool aHorizontalFlip, bool aVerticalFlip, Vector2 aPivotOverride, out ICacheSpriteHandleStorage aHandleStorage) where T : ICacheSpriteHandleStorage
        {
            return TryFindSpriteHandle(typeof(T), aCache, aSpriteData, aHorizontalFlip, aVerticalFlip, aPivotOverride, out aHandleStorage);
        }

        /// <summary>
        /// Compiled in only when SPRITE_CACHE_LOG is defined; otherwise calls to it vanish.
        /// </summary>
        [System.Diagnostics.Conditional("SPRITE_CACHE_LOG")]
        private static void DebugPrintCacheContent()
        {
            // Builds one text block listing each sprite data by name with its storage class, flip
            // map first, then pivot map; texture handles are not listed.
            StringBuilder aBuilder = new StringBuilder();


            aBuilder.AppendLine();

            foreach (KeyValuePair<SpriteData, ICacheSpriteHandleStorage> jCache in s_SpriteVariationHandles) {
                aBuilder.AppendFormat("'{0}' ({1})\n", jCache.Key.m_Name, jCache.Value.GetType().Name);
                jCache.Value.DebugPrintInfos(aBuilder);
            }

            foreach (KeyValuePair<SpriteData, ICacheSpriteHandleStorage> jCache in s_SpriteRendererVariationHandles) {
                aBuilder.AppendFormat("'{0}' ({1})\n", jCache.Key.m_Name, jCache.Value.GetType().Name);
                jCache.Value.DebugPrintInfos(aBuilder);
            }

            // Everything goes out as a single log entry under the cache's tag.
            BelmeZa.Logging.Debug.logger.Log(LOGGER_TAG, aBuilder.ToString());
        }

        
    }
}
