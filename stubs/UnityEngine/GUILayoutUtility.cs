// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
namespace UnityEngine
{
    /// <summary>Layout queries; as the stand-in's layout places nothing, the last rect is empty.</summary>
    public static partial class GUILayoutUtility
    {
        public static Rect GetLastRect() { return new Rect(); }
    }
}
