/*
 * Keeps every pivot-override variant of one sprite as a list of SpriteRendererCacheSpriteHandle
 * entries. Find returns the first entry whose pivot override equals the requested one and ignores
 * the flip flags. Add casts directly, so a handle of another type throws InvalidCastException.
 * Variants with equal pivots are all kept, but only the earliest is found. ReleaseAll releases
 * each handle, then empties the list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BelmeZa
{
    internal class PivotOverrideSpriteStorage : ICacheSpriteHandleStorage
    {
        private readonly List<SpriteRendererCacheSpriteHandle> m_SpriteVariations = new List<SpriteRendererCacheSpriteHandle>();

        public void Add(AbstractAtlasMakerCacheHandle<Sprite> aHandle)
        {
            m_SpriteVariations.Add((SpriteRendererCacheSpriteHandle) aHandle);
        }

        public AbstractAtlasMakerCacheHandle<Sprite> Find(bool aHorizontalFlip, bool aVerticalFlip, Vector2 aPivotOverride)
        {
            for (int i = m_SpriteVariations.Count, j = 0; j < i; j++)
            {
                SpriteRendererCacheSpriteHandle aSpriteVariation = m_SpriteVariations[j];
                // Vector2.Equals compares components exactly, without the tolerance of ==, so
                // pivots that differ by a rounding step do not match.
                if (aSpriteVariation.m_PivotOverride.Equals(aPivotOverride))
                {
                    return aSpriteVariation;
                }
            }

            return null;
        }

        public void ReleaseAll()
        {
            foreach (SpriteRendererCacheSpriteHandle handle in m_SpriteVariations)
            {
                handle.Release();
            }
            m_SpriteVariations.Clear();
        }

        public void DebugPrintInfos(StringBuilder aStringBuilder)
        {
            for (int i = m_SpriteVariations.Count, j = 0; j < i; j++)
            {
                SpriteRendererCacheSpriteHandle aSpriteVariation = m_SpriteVariations[j];
                aStringBuilder.AppendFormat("\t{0} - Usages: {1}\n", aSpriteVariation.m_PivotOverride, aSpriteVariation.m_LoadCount);
            }
        }
    }
}
