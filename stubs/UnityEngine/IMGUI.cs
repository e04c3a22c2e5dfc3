// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// The immediate-mode GUI without drawing: controls return their input value (buttons are not pressed), layout calls do nothing, styles hold values.
using System;

namespace UnityEngine
{
    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
            wordWrap = other.wordWrap; richText = other.richText; fixedHeight = other.fixedHeight;
            normal = Copy(other.normal); hover = Copy(other.hover); focused = Copy(other.focused);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
        }
        private static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }

        /// <summary>A style named in a string is the current skin's style of that name, as in the engine.</summary>
        public static implicit operator GUIStyle(string str) { return GUI.skin.FindStyle(str) ?? new GUIStyle { name = str }; }

        public string name { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public float fixedHeight { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public override string ToString() { return "GUIStyle '" + name + "'"; }
    }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; } = "";
        public Texture image { get; set; }
    }

    /// <summary>One shared skin: changing one of its styles changes it for every user, as in the engine.</summary>
    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", wordWrap = true };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle FindStyle(string styleName)
        {
            // Only these four styles are searched in this stub; Unity's skin also holds its other
            // built-in styles, such as toggle and textField, and the custom styles.
            foreach (GUIStyle s in new[] { box, button, label, window })
                if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string type;
        internal readonly float value;
        internal GUILayoutOption(string type, float value) { this.type = type; this.value = value; }
    }

    public static class GUI
    {
        private static GUISkin s_Skin;
        public delegate void WindowFunction(int id);
        /// <summary>
        /// The skin is created on first read and can be read anywhere in this stub; Unity's
        /// GUI.skin may be read only inside OnGUI, and there setting null restores the built-in
        /// skin, while here null makes the next read create a fresh one.
        /// </summary>
        public static GUISkin skin { get { return s_Skin != null ? s_Skin : (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_Skin = value; } }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// The window function is never called in this stub, so the window's contents never run;
        /// Unity calls it to lay out and draw the window.
        /// </summary>
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return clientRect; }
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("maxWidth", maxWidth); }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return value; }
        public static int SelectionGrid(int selected, string[] selStrings, int xCount, GUIStyle style, params GUILayoutOption[] options) { return selected; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, Texture image) { }
        public static void BeginArea(Rect screenRect, GUIContent content) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
        public static void BeginArea(Rect screenRect, Texture image, GUIStyle style) { }
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public static class GUIUtility
    {
        /// <summary>The clipboard: a plain value here.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }

    /// <summary>The GUI event being handled; current is settable so a test can hand one to OnGUI.</summary>
    public sealed class Event
    {
        private static Event s_Current;
        /// <summary>
        /// With no event set, a read here gives a new Repaint event and keeps it, whereas Unity's
        /// Event.current is null outside OnGUI.
        /// </summary>
        public static Event current { get { return s_Current ?? (s_Current = new Event { type = EventType.Repaint }); } set { s_Current = value; } }
        public EventType type { get; set; } = EventType.Layout;
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
    }
}
