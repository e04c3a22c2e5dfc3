/*
 * Cache handle that builds a Sprite from atlas SpriteData and a texture, one frame after loading
 * starts, and destroys it again once unloading is allowed. Load sets Loading, yields a frame,
 * creates the sprite, stores it as Loaded and fires completion. SetSprite and Release both check
 * ShouldUnload, so a sprite that is already unloadable when it arrives is destroyed at once.
 * Persistency is keyed on the texture name together with the sprite name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    internal class AtlasMakerCacheSpriteHandle : AbstractAtlasMakerCacheHandle<Sprite>
    {
        private readonly SpriteData m_SpriteData;

        internal readonly float m_PixelPerUnit;
        internal readonly bool  m_HorizontalFlip;
        internal readonly bool  m_VerticalFlip;

        public AtlasMakerCacheSpriteHandle(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip = false,
            bool aVerticalFlip = false)
        {
            m_SpriteData = aSpriteData;
            Texture = aTexture;
            m_PixelPerUnit = aPixelPerUnit;
            m_HorizontalFlip = aHorizontalFlip;
            m_VerticalFlip = aVerticalFlip;
        }

        public Texture2D Texture { get; set; }

        public override void Release()
        {
            base.Release();
            if (ShouldUnload())
            {
                UnloadSprite();
            }
        }

        private void SetSprite(Sprite aSprite)
        {
            CachedObject = aSprite;
            SetState(AtlasMakerCacheState.Loaded);

            if (ShouldUnload())
            {
                UnloadSprite();
            }
        }

        /// <summary>
        /// The count and state are reset even when nothing is Loaded, so unloading during Loading
        /// still returns the handle to Null with a zero count.
        /// </summary>
        private void UnloadSprite()
        {
            if (State == AtlasMakerCacheState.Loaded)
            {
                CachedObject.Destroy();
                CachedObject = null;
            }
            m_LoadCount = 0;
            SetState(AtlasMakerCacheState.Null);
        }

        /// <summary>
        /// Unloading needs the base condition plus one of these: no persistency controller, no
        /// texture or sprite data, or the texture and sprite name pair not marked persistent. For
        /// example, a marked pair keeps its sprite alive after the last Release.
        /// </summary>
        protected override bool ShouldUnload()
        {
            return 
                base.ShouldUnload() 
                &&
                (CachePersistency == null
                || Texture == null
                || m_SpriteData == null
                || !CachePersistency.IsPersistent(Texture.name, m_SpriteData.m_Name));
        }

        public override IEnumerator Load()
        {
            SetState(AtlasMakerCacheState.Loading);
            // The frame yield lets the Loading state be seen before the sprite is created on the
            // next frame.
            yield return null;
            SetSprite(ImageIglooUtils.CreateSprite(m_SpriteData, Texture, m_PixelPerUnit, m_HorizontalFlip, m_VerticalFlip));
            SafeInvokeLoadComplete();
        }
    }
}
