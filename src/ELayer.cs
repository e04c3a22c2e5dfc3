using UnityEngine;

public enum ELayer : byte
{ 
    /// <summary>
    /// Screen layers; None is zero and names no layer. Values are implicit, so reordering them
    /// changes their stored values.
    /// </summary>
    None = 0,

    Background,
    /// <summary>
    /// The layer containing the main contents.
    /// </summary>
    Main,

    /// <summary>
    /// The layer containing the popup screens.
    /// </summary>
    ScreenPopup,

    Dialog,

    HUD,

    Transition,

    Cheat,

    Foreground,

    MainHud,

    Shop
}
