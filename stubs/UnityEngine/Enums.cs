// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17,
        PS4 = 25,
        XboxOne = 27,
    }

    /// <summary>
    /// Only English and French are defined here; Unity's SystemLanguage has many more members, so
    /// other values cast from an int have no name in this stub.
    /// </summary>
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        E = 101,
        Q = 113,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        PageUp = 280,
        PageDown = 281,
        F2 = 283,
        LeftShift = 304,
    }

    public enum TextAnchor
    {
        MiddleCenter = 4,
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideAndDontSave = 61,
    }

    public enum SpriteAlignment
    {
        Center = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        LeftCenter = 4,
        RightCenter = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }

    public enum TextureFormat
    {
        ARGB32 = 5,
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
    }
}
