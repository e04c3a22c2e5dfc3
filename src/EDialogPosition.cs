/*
 * Dialog positions as bytes: None, then eight points around the screen starting at BottomLeft.
 */
using UnityEngine;

public enum EDialogPosition: byte {
    None,

    BottomLeft,
    Bottom,
    BottomRight,
    Right,
    TopRight,
    Top,
    TopLeft,
    Left
}
