/*
 * Builds Unity sprites and textures from atlas SpriteData, and mirrors UI mesh UVs inside a
 * sprite's atlas region. CreateSprite cuts out the region through CreateSpriteTexture. That copies
 * padded sprites into a new texture with a transparent margin, and otherwise reuses the atlas with
 * the sprite's UV rect. Nine-slice borders are swapped to follow flips. PopulateMesh reads a
 * VertexHelper's vertices, mirrors their UVs with ModifyVertexBuffer and writes them back. The
 * invisible helpers create fully transparent objects flagged HideAndDontSave.
 */
using System;
using System.Collections.Generic;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.UI;
using UnityObject = UnityEngine.Object;
using UnityRect = UnityEngine.Rect;
using UnityTexture2D = UnityEngine.Texture2D;

namespace BelmeZa
{
    class ImageIglooUtils
    {
        public static Sprite CreateSprite(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, bool aHorizontalFlip = false,
            bool aVerticalFlip = false)
        {
            // !aTexture uses Unity's object truth test, so a destroyed texture also gives null.
            if (aSpriteData.IsNullExt() || !aTexture)
            {
                return null;
            }

            UnityRect rect;
            Vector2 pivot;
            Texture2D spriteTexture = CreateSpriteTexture(aSpriteData, aTexture, out rect, out pivot);

            Sprite sprite;
            Vector4 border;
            
            // Borders are only rearranged when the sprite has one and is flipped. For example,
            // left 4 and right 10 with a horizontal flip become left 10 and right 4, because the
            // mirrored image puts the former right edge on the left.
            if (aSpriteData.HasBorder &&
                (aHorizontalFlip || aVerticalFlip))
            {
                int borderLeft = aSpriteData.m_BorderLeft;
                int borderRight = aSpriteData.m_BorderRight;
                int borderTop = aSpriteData.m_BorderTop;
                int borderBottom = aSpriteData.m_BorderBottom;

                if (aHorizontalFlip)
                {
                    IglooHelper.Swap(ref borderLeft, ref borderRight);
                }
                if (aVerticalFlip)
                {
                    IglooHelper.Swap(ref borderTop, ref borderBottom);
                }

                // Vector4 order is left, bottom, right, top, the order Sprite.Create expects for
                // borders.
                border = new Vector4(borderLeft, borderBottom, borderRight, borderTop);
            }
            else
            {
                border = aSpriteData.Border;
            }
            sprite = Sprite.Create(spriteTexture, rect, pivot, aPixelPerUnit, 0, SpriteMeshType.FullRect, border);

            if (sprite != null)
            {
                sprite.name = string.Format("{0} (from Atlas)", aSpriteData.m_Name);
            }
            return sprite;
        }

        /// <summary>
        /// Unlike the overload above, this one ignores flips, uses the stored border unchanged and
        /// takes its pivot from the caller.
        /// </summary>
        public static Sprite CreateSprite(SpriteData aSpriteData, Texture2D aTexture, float aPixelPerUnit, Vector2 aPivotOverride)
        {
            if (aSpriteData.IsNullExt() || !aTexture)
            {
                return null;
            }

            UnityRect rect;
            Vector2 pivot;

            Texture2D spriteTexture = CreateSpriteTexture(aSpriteData, aTexture, out rect, out pivot);

            var sprite = Sprite.Create(spriteTexture, rect, aPivotOverride, aPixelPerUnit, 0, SpriteMeshType.FullRect, aSpriteData.Border);
            sprite.name = string.Format("{0} (from Atlas)", aSpriteData.m_Name);
            return sprite;
        }

        /// <summary>
        /// A padded sprite gets a new ARGB32 texture of TotalWidth by TotalHeight, and its rect
        /// covers the whole texture. An unpadded sprite returns the source atlas itself, with the
        /// sprite's UV rect.
        /// </summary>
        public static Texture2D CreateSpriteTexture(SpriteData aSpriteData, Texture2D aSourceTexture, out UnityRect aRect, out Vector2 aPivot)
        {
            Texture2D texture;

            if (aSpriteData.HasPadding)
            {
                texture = new Texture2D(aSpriteData.TotalWidth, aSpriteData.TotalHeight, TextureFormat.ARGB32, false);
                // Pixels are stored row by row from the bottom row, at y * TotalWidth + x, which
                // is the order SetPixels32 reads.
                var pixels = new Color32[aSpriteData.TotalWidth * aSpriteData.TotalHeight];
                // Marks where the sprite sits inside the padded texture. For example, padding left
                // 2, bottom 3, right 2, top 2 and a 10x8 region give (2,3,10,8) inside a 14x13
                // texture.
                var uvPortion = new UnityRect(aSpriteData.m_PaddingLeft, aSpriteData.m_PaddingBottom, aSpriteData.m_UVWidth, aSpriteData.m_UVHeight);

                for (int x = 0; x < aSpriteData.TotalWidth; x++)
                {
                    for (int y = 0; y < aSpriteData.TotalHeight; y++)
                    {
                        // Pixels inside the region are read from the atlas offset by the left and
                        // bottom padding; the rest stay transparent.
                        if (uvPortion.Contains(new Vector2(x, y)))
                        {
                            // Continuing that example with UV position (100,50), pixel (2,3) reads
                            // atlas pixel (100,50). GetPixel needs the atlas to be readable.
                            pixels[y * aSpriteData.TotalWidth + x] = aSourceTexture.GetPixel(aSpriteData.m_UVPosX + (x - aSpriteData.m_PaddingLeft), aSpriteData.m_UVPosY + (y - aSpriteData.m_PaddingBottom));
                        }
                        else
                        {
                            Color32 emptyColor = new Color32(0, 0, 0, 0);
                            pixels[y * aSpriteData.TotalWidth + x] = emptyColor;
                        }
                    }
                }
                texture.SetPixels32(pixels);
                // Apply uploads the filled pixel array to the GPU.
                texture.Apply();
                aRect = new UnityRect(0, 0, texture.width, texture.height);
            }
            else
            {
                texture = aSourceTexture;
                aRect = aSpriteData.UVRect;
            }

            aPivot = new Vector2(aSpriteData.m_PivotX, aSpriteData.m_PivotY);
            return texture;
        }

        public static UnityTexture2D CreateInvisibleTexture(int aWidth, int aHeight)
        {
            Texture2D invisibleTexture = new Texture2D(aWidth, aHeight);
            // HideAndDontSave keeps the texture out of the hierarchy and out of
            // Resources.UnloadUnusedAssets, so it lives until it is destroyed explicitly.
            invisibleTexture.hideFlags = HideFlags.HideAndDontSave;

            Color32[] pixels = invisibleTexture.GetPixels32();
            Color32 fillColor = new Color32(0, 0, 0, 0);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = fillColor;
            }
            invisibleTexture.SetPixels32(pixels);
            // Apply(false, true) skips mipmap updates and drops the CPU-side copy, which leaves
            // the texture unreadable afterwards.
            invisibleTexture.Apply(false, true);
            return invisibleTexture;
        }

        public static UnityEngine.Sprite CreateInvisibleSprite(int aWidth, int aHeight)
        {
            UnityTexture2D texture = CreateInvisibleTexture(aWidth, aHeight);
            // The sprite covers the whole texture, with a centred pivot.
            var sprite = UnityEngine.Sprite.Create(texture, new UnityRect(0, 0, aWidth, aHeight), new Vector2(0.5f, 0.5f));
            sprite.hideFlags = HideFlags.HideAndDontSave;
            sprite.name = "InvisibleSprite (iGloo)";
            return sprite;
        }

        internal static void ModifyVertexBuffer(ICollection<UIVertex> aVbo, SpriteData aSpriteData, UnityTexture2D aAtlasTexture, bool aHorizontalFlip, bool aVerticalFlip)
        {
            if (aAtlasTexture.IsNullExt())
            {
                return;
            }
            
            if (aSpriteData.IsNullExt())
            {
                return;
            }

            // Converts the pixel rect to the 0..1 UV range. For example, x 64 on a 256-wide atlas
            // becomes 0.25.
            UnityRect spriteRect = aSpriteData.UVRect;
            spriteRect.x /= aAtlasTexture.width;
            spriteRect.y /= aAtlasTexture.height;
            spriteRect.width /= aAtlasTexture.width;
            spriteRect.height /= aAtlasTexture.height;
            Vector2 spriteCenter = new Vector2(spriteRect.x + spriteRect.width / 2f, spriteRect.y + spriteRect.height / 2f);

            // aVbo is rebuilt in place in the same order. Only position, colour, normal, tangent,
            // uv0 and uv1 carry over; other fields take the simpleVert defaults.
            List<UIVertex> tempVertexBuffer = new List<UIVertex>(aVbo);
            aVbo.Clear();
            for (int i = 0; i < tempVertexBuffer.Count; ++i)
            {
                UIVertex vertex = UIVertex.simpleVert;
                vertex.position = tempVertexBuffer[i].position;
                vertex.color = tempVertexBuffer[i].color;
                vertex.normal = tempVertexBuffer[i].normal;
                vertex.tangent = tempVertexBuffer[i].tangent;
                Vector2 uv0 = tempVertexBuffer[i].uv0;
                Vector2 uv1 = tempVertexBuffer[i].uv1;

                if (aHorizontalFlip)
                {
                    // Mirrors about the region centre as u' = 2c - u. For example, centre 0.3 and
                    // u 0.25 become 0.35.
                    uv0.x = uv0.x + 2f * (spriteCenter.x - uv0.x);
                    uv1.x = uv1.x + 2f * (spriteCenter.x - uv1.x);
                }

                if (aVerticalFlip)
                {
                    uv0.y = uv0.y + 2f * (spriteCenter.y - uv0.y);
                    uv1.y = uv1.y + 2f * (spriteCenter.y - uv1.y);
                }

                vertex.uv0 = uv0;
                vertex.uv1 = uv1;

                aVbo.Add(vertex);
            }
        }

        internal static void PopulateMesh(VertexHelper aVertexHelper, SpriteData aSpriteData, UnityTexture2D aAtlasTexture, bool aHorizontalFlip,
            bool aVerticalFlip)
        {
            // Without a flip the mesh is left untouched.
            if (!aHorizontalFlip && !aVerticalFlip)
            {
                return;
            }

            List<UIVertex> tempVertexBuffer = new List<UIVertex>();
            for (int i = 0; i < aVertexHelper.currentVertCount; ++i)
            {
                UIVertex vertex = UIVertex.simpleVert;
                aVertexHelper.PopulateUIVertex(ref vertex, i);
                tempVertexBuffer.Add(vertex);
            }

            ModifyVertexBuffer(tempVertexBuffer,aSpriteData,aAtlasTexture,aHorizontalFlip,aVerticalFlip);

            // Writes back by index, which relies on ModifyVertexBuffer keeping the count and
            // order. If it returns early, the unchanged vertices are written back.
            for (int i = 0; i < aVertexHelper.currentVertCount; ++i)
            {
                aVertexHelper.SetUIVertex(tempVertexBuffer[i], i);
            }
        }
    }
}
