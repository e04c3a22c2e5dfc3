using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Anchor min and max of each UGUIAnchorPointEnum value (row * 4 + column; rows Top, Middle,
    /// Bottom, Stretch; columns Left, Center, Right, Stretch).
    /// </summary>
    public static class UGUIAnchorPoint
    {
        private static readonly float[] s_RowMin = { 1f, 0.5f, 0f, 0f };
        private static readonly float[] s_RowMax = { 1f, 0.5f, 0f, 1f };
        private static readonly float[] s_ColumnMin = { 0f, 0.5f, 1f, 0f };
        private static readonly float[] s_ColumnMax = { 0f, 0.5f, 1f, 1f };

        public static Vector2 Min(UGUIAnchorPointEnum aAnchorPoint)
        {
            int lValue = (int) aAnchorPoint;
            return new Vector2(s_ColumnMin[lValue % 4], s_RowMin[lValue / 4]);
        }

        public static Vector2 Max(UGUIAnchorPointEnum aAnchorPoint)
        {
            int lValue = (int) aAnchorPoint;
            return new Vector2(s_ColumnMax[lValue % 4], s_RowMax[lValue / 4]);
        }
    }
}
