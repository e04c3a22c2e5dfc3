/*
 * Declares three integer-backed enums: sixteen anchor presets, four selection states and five
 * transition kinds, each with its value written out explicitly.
 */
namespace BelmeZa
{
    /// <summary>
    /// Each value is 4 × row (Top 0, Middle 1, Bottom 2, Stretch 3) plus column (Left 0, Center 1,
    /// Right 2, Stretch 3); for example, MiddleRight = 4×1 + 2 = 6.
    /// </summary>
    public enum UGUIAnchorPointEnum
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        TopStretch = 3,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        MiddleStretch = 7,
        BottomLeft = 8,
        BottomCenter = 9,
        BottomRight = 10,
        BottomStretch = 11,
        StretchLeft = 12,
        StretchCenter = 13,
        StretchRight = 14,
        StretchStretch = 15,
    }

    public enum UGUISelectionState
    {
        Normal = 0,
        Highlighted = 1,
        Pressed = 2,
        Disabled = 3,
    }

    public enum UGUITransitionState
    {
        None = 0,
        ColorTint = 1,
        SpriteSwap = 2,
        Animation = 3,
        SpriteSwapAndColor = 4
    }
}
