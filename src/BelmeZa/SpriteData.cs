/*
 * Serializable record of one sprite's place in an atlas, in pixels: region position and size,
 * pivot, nine-slice border and transparent padding, plus m_Name, m_GUIDSprite and m_Rotation.
 * Derived properties give the padded size, whether any border or padding is set, the region as a
 * Rect and the border in left, bottom, right, top order. The setters and copy helpers write fields
 * in groups, and Equals compares all seventeen fields.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    [Serializable]
    public class SpriteData : IEquatable<SpriteData>
    {
        public int m_UVPosX;
        public int m_UVPosY;
        public int m_UVWidth;
        public int m_UVHeight;
        public int m_PivotX;
        public int m_PivotY;

        public int m_BorderBottom;

        public int m_BorderLeft;

        public int m_BorderRight;

        public int m_BorderTop;

        public int m_PaddingBottom;

        public int m_PaddingLeft;

        public int m_PaddingRight;

        public int m_PaddingTop;

        public string m_Name = string.Empty;

        public string m_GUIDSprite = string.Empty;

        public Vector3 m_Rotation = Vector3.zero;

        /// <summary>
        /// The bitwise OR of the four values is non-zero exactly when any one of them is non-zero;
        /// for example, 0|0|3|0 is 3.
        /// </summary>
        public bool HasBorder => (m_BorderLeft | m_BorderRight | m_BorderTop | m_BorderBottom) != 0;

        public bool HasPadding => (m_PaddingLeft | m_PaddingRight | m_PaddingTop | m_PaddingBottom) != 0;

        /// <summary>
        /// For example, padding left 2, width 10 and padding right 2 give 14.
        /// </summary>
        public int TotalWidth => m_PaddingLeft + m_UVWidth + m_PaddingRight;

        public int TotalHeight => m_PaddingTop + m_UVHeight + m_PaddingBottom;

        public Rect UVRect
        {
            get
            {
                return new Rect(m_UVPosX, m_UVPosY, m_UVWidth, m_UVHeight);
            }
            // The int casts truncate toward zero, so a width of 10.7 is stored as 10.
            set
            {
                SetRect((int) value.x, (int) value.y, (int) value.width, (int) value.height);
            }
        }

        /// <summary>
        /// Same left, bottom, right, top order as the Sprite.Create border argument.
        /// </summary>
        public Vector4 Border => new Vector4(m_BorderLeft, m_BorderBottom, m_BorderRight, m_BorderTop);

        public void SetRect(int aPosX, int aPosY, int aWidth, int aHeight)
        {
            m_UVPosX = aPosX;
            m_UVPosY = aPosY;
            m_UVWidth = aWidth;
            m_UVHeight = aHeight;
        }

        /// <summary>
        /// Arguments follow the Border order: left, bottom, right, top.
        /// </summary>
        public void SetPadding(int aLeft, int aBottom, int aRight, int aTop)
        {
            m_PaddingLeft = aLeft;
            m_PaddingBottom = aBottom;
            m_PaddingRight = aRight;
            m_PaddingTop = aTop;
        }

        public void SetBorder(int aLeft, int aBottom, int aRight, int aTop)
        {
            m_BorderLeft = aLeft;
            m_BorderBottom = aBottom;
            m_BorderRight = aRight;
            m_BorderTop = aTop;
        }

        /// <summary>
        /// Copies every field except m_Rotation, so a copy can still differ under Equals. A null
        /// argument throws.
        /// </summary>
        public void CopyFrom(SpriteData aSpriteData)
        {
            m_Name = aSpriteData.m_Name;
            m_GUIDSprite = aSpriteData.m_GUIDSprite;

            m_PivotX = aSpriteData.m_PivotX;
            m_PivotY = aSpriteData.m_PivotY;

            m_UVPosX = aSpriteData.m_UVPosX;
            m_UVPosY = aSpriteData.m_UVPosY;
            m_UVWidth = aSpriteData.m_UVWidth;
            m_UVHeight = aSpriteData.m_UVHeight;

            m_BorderLeft = aSpriteData.m_BorderLeft;
            m_BorderRight = aSpriteData.m_BorderRight;
            m_BorderTop = aSpriteData.m_BorderTop;
            m_BorderBottom = aSpriteData.m_BorderBottom;

            m_PaddingLeft = aSpriteData.m_PaddingLeft;
            m_PaddingRight = aSpriteData.m_PaddingRight;
            m_PaddingTop = aSpriteData.m_PaddingTop;
            m_PaddingBottom = aSpriteData.m_PaddingBottom;
        }

        public void CopyBorderFrom(SpriteData aSpriteData)
        {
            m_BorderLeft = aSpriteData.m_BorderLeft;
            m_BorderRight = aSpriteData.m_BorderRight;
            m_BorderTop = aSpriteData.m_BorderTop;
            m_BorderBottom = aSpriteData.m_BorderBottom;
        }

        /// <summary>
        /// Scales each border and rounds it. For example, 5 * 0.5 = 2.5 becomes 2, because
        /// Mathf.RoundToInt rounds halves to the even number.
        /// </summary>
        public void CopyBorderFrom(SpriteData aSpriteData, float aRatio)
        {
            m_BorderLeft = Mathf.RoundToInt(aSpriteData.m_BorderLeft * aRatio);
            m_BorderRight = Mathf.RoundToInt(aSpriteData.m_BorderRight * aRatio);
            m_BorderTop = Mathf.RoundToInt(aSpriteData.m_BorderTop * aRatio);
            m_BorderBottom = Mathf.RoundToInt(aSpriteData.m_BorderBottom * aRatio);
        }

        public bool Equals(SpriteData aSpriteData)
        {
            if (aSpriteData == null)
            {
                return false;
            }

            // Strings compare by value, and m_Rotation uses Vector3's ==, which tolerates tiny
            // differences instead of requiring exact equality.
            return 
                m_Name == aSpriteData.m_Name &&
                m_GUIDSprite == aSpriteData.m_GUIDSprite &&
                m_UVPosX == aSpriteData.m_UVPosX &&
                m_UVPosY == aSpriteData.m_UVPosY &&
                m_UVWidth == aSpriteData.m_UVWidth &&
                m_UVHeight == aSpriteData.m_UVHeight &&
                m_PivotX == aSpriteData.m_PivotX &&
                m_PivotY == aSpriteData.m_PivotY &&
                m_BorderBottom == aSpriteData.m_BorderBottom &&
                m_BorderLeft == aSpriteData.m_BorderLeft &&
                m_BorderRight == aSpriteData.m_BorderRight &&
                m_BorderTop == aSpriteData.m_BorderTop &&
                m_PaddingBottom == aSpriteData.m_PaddingBottom &&
                m_PaddingLeft == aSpriteData.m_PaddingLeft &&
                m_PaddingRight == aSpriteData.m_PaddingRight &&
                m_PaddingTop == aSpriteData.m_PaddingTop &&
                m_Rotation == aSpriteData.m_Rotation;
        }
    }
}
