/*
 * Keeps up to four sprite cache handles for one sprite data, one for each flip combination, and
 * releases them together. Add and Find map flips to the same slots, so a handle added with some
 * flips is found with the same flips, whatever pivot is asked for.
 */
namespace BelmeZa
{
    using System;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// Contains 4 cached sprite for each possible flip variations
    /// </summary>
    internal class WithBorderSpriteStorage : ICacheSpriteHandleStorage
    {
        // we only have the Normal, Horizontal, Horizontal & Vertical and Vertical flip,
        // that's exactly 4 sprite representation of the spritedata
        private const ushort HANDLE_COUNT = 4;

        // all 4 handles must be in order
        private readonly AtlasMakerCacheSpriteHandle[] m_SpriteVariations = new AtlasMakerCacheSpriteHandle[HANDLE_COUNT];

        public WithBorderSpriteStorage()
        {

        }

        public void Add(AbstractAtlasMakerCacheHandle<Sprite> aHandle)
        {
            // The explicit cast throws InvalidCastException for any other handle type. Slot 0 is
            // no flip, 1 horizontal only, 2 vertical only and 3 both; a handle already in the slot
            // is overwritten without being released.
            AtlasMakerCacheSpriteHandle lSpriteHandle = (AtlasMakerCacheSpriteHandle)aHandle;
            if (!lSpriteHandle.m_HorizontalFlip && !lSpriteHandle.m_VerticalFlip) // normal
                m_SpriteVariations[0] = lSpriteHandle;
            else if (!lSpriteHandle.m_VerticalFlip) // horizontal flip
                m_SpriteVariations[1] = lSpriteHandle;
            else if (!lSpriteHandle.m_HorizontalFlip) // vertical flip
                m_SpriteVariations[2] = lSpriteHandle;
            else // horizontal & vertical flip
                m_SpriteVariations[3] = lSpriteHandle;
        }

        /// <summary>
        /// Returns null when no handle was added for these flips; aPivotOverride is not used.
        /// </summary>
        public AbstractAtlasMakerCacheHandle<Sprite> Find(bool aHorizontalFlip, bool aVerticalFlip, Vector2 aPivotOverride)
        {
            if (!aHorizontalFlip && !aVerticalFlip)
                return m_SpriteVariations[0];
            if (!aVerticalFlip)
                return m_SpriteVariations[1];
            if (!aHorizontalFlip)
                return m_SpriteVariations[2];
            return m_SpriteVariations[3];
        }

        public void ReleaseAll()
        {
            for (int i = 0; i < HANDLE_COUNT; ++i)
            {
                AtlasMakerCacheSpriteHandle lSpriteHandle = m_SpriteVariations[i];
                if (lSpriteHandle != null)
                    lSpriteHandle.Release();
            }
            // Because the slots are cleared after release, a later Find returns null until handles
            // are added again.
            Array.Clear(m_SpriteVariations, 0, HANDLE_COUNT);
        }

        public void DebugPrintInfos(StringBuilder aStringBuilder)
        {
            for (int i = 0; i < HANDLE_COUNT; ++i)
            {
                AtlasMakerCacheSpriteHandle lSpriteHandle = m_SpriteVariations[i];
                // Example: a handle in slot 1 with horizontal flip only and two usages prints a
                // tab, then "1: True False - Usages: 2".
                if (lSpriteHandle != null)
                    aStringBuilder.AppendFormat("\t{0}: {1} {2} - Usages: {3}\n", i, lSpriteHandle.m_HorizontalFlip, lSpriteHandle.m_VerticalFlip, lSpriteHandle.m_LoadCount);
            }
        }
    }
}
