/*
 * Single-slot storage for one sprite handle. Find ignores flip and pivot and returns whatever was
 * last added. Add keeps only AtlasMakerCacheSpriteHandle instances, turning others into null, and
 * overwrites any earlier handle. ReleaseAll releases the handle and empties the slot.
 */
using System.Text;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

namespace BelmeZa
{
    internal class NoBorderSpriteStorage : ICacheSpriteHandleStorage
    {
        private AtlasMakerCacheSpriteHandle m_Handle;

        public void Add(AbstractAtlasMakerCacheHandle<Sprite> aHandle)
        {
            m_Handle = aHandle as AtlasMakerCacheSpriteHandle;
        }

        public AbstractAtlasMakerCacheHandle<Sprite> Find(bool aHorizontalFlip, bool aVerticalFlip, Vector2 aPivotOverride)
        {
            return m_Handle;
        }

        public void ReleaseAll()
        {
            if (m_Handle.IsNotNullExt())
            {
                m_Handle.Release();
                m_Handle = null;
            }
        }

        public void DebugPrintInfos(StringBuilder aStringBuilder)
        {
            aStringBuilder.AppendFormat("\t{0} {1} - Usages: {2} (CachedObject: {3})\n", m_Handle.m_HorizontalFlip, m_Handle.m_VerticalFlip,
                m_Handle.m_LoadCount, m_Handle.CachedObject);
        }
    }
}
