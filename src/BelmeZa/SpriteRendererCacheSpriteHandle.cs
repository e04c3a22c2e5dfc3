/*
 * Caches a sprite cut from a texture with a pivot override, creating it one frame after Load
 * starts and destroying it once neither usages nor persistency keep it. Release and the end of
 * Load both check ShouldUnload, so a sprite whose usages dropped during loading is destroyed right
 * after creation.
 */
namespace BelmeZa
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Load and Unload asynchronously a sprite from the spriteData & Texture
    /// </summary>
    internal class SpriteRendererCacheSpriteHandle : AbstractAtlasMakerCacheHandle<Sprite>
    {
        internal readonly SpriteData m_SpriteData;
        internal readonly float m_PixelPerUnit;
        internal Vector2 m_PivotOverride;

        public SpriteRendererCacheSpriteHandle(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, 
            Vector2 aPivotOverride)
        {
            m_SpriteData = aSpriteData;
            Texture = aTexture;
            m_PixelPerUnit = aPixelPerUnit;
            m_PivotOverride = aPivotOverride;
        }

        public Texture2D Texture { get; set; }

        public override void Release()
        {
            base.Release();
            if (ShouldUnload()) UnloadSprite();
        }

        protected override bool ShouldUnload()
        {
            // Persistency protects the sprite only when a controller, a texture and sprite data
            // all exist and the texture name and sprite name are marked persistent.
            return base.ShouldUnload()
            && (CachePersistency == null
                || Texture == null
                || m_SpriteData == null
                || !CachePersistency.IsPersistent(Texture.name, m_SpriteData.m_Name));
        }

        private void SetSprite(Sprite aSprite)
        {
            CachedObject = aSprite;
            SetState(AtlasMakerCacheState.Loaded);
            if (ShouldUnload()) UnloadSprite();
        }

        private void UnloadSprite()
        {
            // Only a loaded sprite is destroyed; either way the usage count is reset to 0 and the
            // state becomes Null.
            if (State == AtlasMakerCacheState.Loaded)
            {
                CachedObject.Destroy();
                CachedObject = null;
            }
            m_LoadCount = 0;
            SetState(AtlasMakerCacheState.Null);
        }


        public override IEnumerator Load()
        {
            SetState(AtlasMakerCacheState.Loading);
            yield return null;
            SetSprite(ImageIglooUtils.CreateSprite(m_SpriteData, Texture, m_PixelPerUnit, m_PivotOverride));
            // Listeners run after SetSprite, so if it unloaded the sprite they see state Null.
            SafeInvokeLoadComplete();
        }
    }
}
