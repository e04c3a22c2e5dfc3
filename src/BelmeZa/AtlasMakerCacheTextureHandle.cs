/*
 * Cache handle that loads an AtlasData asset through an IRData reference, then loads that atlas's
 * texture reference and caches the resulting Texture2D. A null or empty reference, or a loaded
 * target that is not AtlasData, ends in the Error state, and completion is still fired. Unloading
 * unloads the texture asset, disposes both references and resets the handle to Null. It is skipped
 * while the persistency controller marks the atlas name as persistent.
 */
using System.Collections;
using BelmeZa.CommonInterface.RData;
using UnityEngine;

namespace BelmeZa
{
    internal class AtlasMakerCacheTextureHandle : AbstractAtlasMakerCacheHandle<Texture2D>, ITextureCacheHandle
    {
        private readonly IRData m_RData;

        public AtlasMakerCacheTextureHandle(IRData aAtlasData)
        {
            m_RData = aAtlasData;
        }

        public AtlasData AtlasData { get; private set; }

        public override void Release()
        {
            base.Release();
            if (ShouldUnload())
            {
                UnloadTexture();
            }
        }

        private void SetTexture(Texture2D aTexture)
        {
            CachedObject = aTexture;
            SetState(AtlasMakerCacheState.Loaded);

            if (ShouldUnload())
            {
                UnloadTexture();
            }
        }

        /// <summary>
        /// The inner texture reference is disposed before the outer reference it was read from.
        /// </summary>
        private void UnloadTexture()
        {
            if (State == AtlasMakerCacheState.Loaded)
            {
                Resources.UnloadAsset(CachedObject);
            }

            // AtlasData stays null if the atlas never loaded or its target was not AtlasData.
            if (AtlasData != null)
            {
                AtlasData.m_Texture.Dispose();
            }

            if (!RData.IsNullOrEmpty(m_RData))
            {
                m_RData.Dispose();
            }
            m_LoadCount = 0;
            SetState(AtlasMakerCacheState.Null);
        }

        /// <summary>
        /// Unlike the sprite handle, persistency here is keyed on the atlas name alone. A handle
        /// whose AtlasData never loaded counts as unloadable once the base check passes.
        /// </summary>
        protected override bool ShouldUnload()
        {
            return 
                base.ShouldUnload() 
                &&
                (CachePersistency == null
                || AtlasData == null
                || !CachePersistency.IsPersistent(AtlasData.name));
        }

        public override IEnumerator Load()
        {
            if (RData.IsNullOrEmpty(m_RData))
            {
                SetState(AtlasMakerCacheState.Error);
                SafeInvokeLoadComplete();
                yield break;
            }

            SetState(AtlasMakerCacheState.Loading);
            yield return m_RData.Load();

            // A safe cast: a target of another type yields null here rather than throwing.
            AtlasData = m_RData.target as AtlasData;
            if (AtlasData == null)
            {
                SetState(AtlasMakerCacheState.Error);
                SafeInvokeLoadComplete();
                yield break;
            }

            // The texture is a separate reference that must be loaded on its own. A target that is
            // not a Texture2D reaches SetTexture as null.
            yield return AtlasData.m_Texture.Load();
            SetTexture(AtlasData.m_Texture.target as Texture2D);
            SafeInvokeLoadComplete();
        }
    }
}
