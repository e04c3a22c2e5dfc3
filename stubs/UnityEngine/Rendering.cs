// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Textures, sprites, materials, renderers, cameras, canvases, screen and animation components as data holders: nothing is drawn or animated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    /// <summary>Pixels kept in memory (32-bit); LoadImage decodes 8-bit non-interlaced PNGs and reads the size of JPEGs.</summary>
    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;
        private static Texture2D s_White;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Width = width; m_Height = height; this.format = format;
            m_Pixels = new Color32[Math.Max(0, width * height)];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(205, 205, 205, 205);
        }
        public TextureFormat format { get; private set; }
        public bool isReadable { get; private set; } = true;
        public static Texture2D whiteTexture { get { return s_White ?? (s_White = Filled(new Color32(255, 255, 255, 255))); } }
        private static Texture2D Filled(Color32 c) { var t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.m_Pixels[i] = c; return t; }

        /// <summary>
        /// Unlike Unity, which throws when the texture is not readable and, under the default
        /// Repeat wrap mode, wraps out-of-range coordinates, this stub always clamps coordinates to
        /// the edge. It also keeps reading after Apply has marked the texture non-readable. An
        /// empty texture gives transparent black.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return new Color(0f, 0f, 0f, 0f);
            x = Math.Max(0, Math.Min(m_Width - 1, x)); y = Math.Max(0, Math.Min(m_Height - 1, y));
            return m_Pixels[y * m_Width + x];
        }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (makeNoLongerReadable) isReadable = false; }
        /// <summary>
        /// Every pixel becomes zero here, whereas Unity leaves the contents after a resize
        /// undefined.
        /// </summary>
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color32[width * height]; return true; }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            // Only PNGs with bit depth 8 and no interlacing get their pixels decoded. Other PNGs
            // and all JPEGs only set the size, so every pixel stays zero from Resize. Unity
            // decodes both formats fully and also changes the texture format, which this stub
            // keeps as it was.
            bool ok = data[0] == 0x89 && data[1] == 'P' ? DecodePng(data) : data[0] == 0xFF && data[1] == 0xD8 && JpegSize(data);
            if (!ok) { Resize(8, 8); return false; }
            if (markNonReadable) isReadable = false;
            return true;
        }

        private bool JpegSize(byte[] d)
        {
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                byte marker = d[i + 1];
                int len = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    Resize((d[i + 7] << 8) | d[i + 8], (d[i + 5] << 8) | d[i + 6]);
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        private bool DecodePng(byte[] d)
        {
            int w = 0, h = 0, depth = 0, type = 0, interlace = 0;
            byte[] palette = null, alpha = null;
            var idat = new MemoryStream();
            for (int i = 8; i + 8 <= d.Length;)
            {
                int len = (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
                string kind = System.Text.Encoding.ASCII.GetString(d, i + 4, 4);
                int p = i + 8;
                if (kind == "IHDR") { w = (d[p] << 24) | (d[p + 1] << 16) | (d[p + 2] << 8) | d[p + 3]; h = (d[p + 4] << 24) | (d[p + 5] << 16) | (d[p + 6] << 8) | d[p + 7]; depth = d[p + 8]; type = d[p + 9]; interlace = d[p + 12]; }
                else if (kind == "PLTE") palette = d.Skip(p).Take(len).ToArray();
                else if (kind == "tRNS") alpha = d.Skip(p).Take(len).ToArray();
                else if (kind == "IDAT") idat.Write(d, p, len);
                else if (kind == "IEND") break;
                i = p + len + 4;
            }
            if (w <= 0 || h <= 0) return false;
            Resize(w, h);
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : 4;
            if (depth != 8 || interlace != 0) return true;
            idat.Position = 0;
            byte[] raw;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) using (var o = new MemoryStream()) { z.CopyTo(o); raw = o.ToArray(); }
            int stride = w * channels;
            var prev = new byte[stride];
            var cur = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int off = y * (stride + 1);
                if (off + stride >= raw.Length + 1) break;
                byte filter = raw[off];
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= channels ? cur[x - channels] : 0, b = prev[x], c = x >= channels ? prev[x - channels] : 0;
                    int v = raw[off + 1 + x];
                    switch (filter)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) / 2; break;
                        case 4: int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c); v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break;
                    }
                    cur[x] = (byte)v;
                }
                int row = h - 1 - y;
                for (int x = 0; x < w; x++)
                {
                    int s = x * channels;
                    Color32 px;
                    switch (type)
                    {
                        case 0: px = new Color32(cur[s], cur[s], cur[s], 255); break;
                        case 2: px = new Color32(cur[s], cur[s + 1], cur[s + 2], 255); break;
                        case 3: int k = cur[s]; px = palette != null && k * 3 + 2 < palette.Length ? new Color32(palette[k * 3], palette[k * 3 + 1], palette[k * 3 + 2], alpha != null && k < alpha.Length ? alpha[k] : (byte)255) : new Color32(0, 0, 0, 255); break;
                        case 4: px = new Color32(cur[s], cur[s], cur[s], cur[s + 1]); break;
                        default: px = new Color32(cur[s], cur[s + 1], cur[s + 2], cur[s + 3]); break;
                    }
                    m_Pixels[row * w + x] = px;
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        public int depth { get; set; }
        public int antiAliasing { get; set; } = 1;
        public RenderTextureFormat format { get; set; } = RenderTextureFormat.ARGB32;
        public void Release() { }
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public sealed class Sprite : Object
    {
        private Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, new Vector4(0f, 0f, 0f, 0f)); }
        /// <summary>
        /// The pivot, extrude, mesh type and border arguments are ignored, so the sprite keeps no
        /// pivot or border, unlike Unity's Sprite, which stores them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    /// <summary>Named properties (_Color, _MainTex …) kept in a table.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        private T Get<T>(string name, T fallback) { return m_Props.TryGetValue(name, out object v) && v is T t ? t : fallback; }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, new Color(1f, 1f, 1f, 1f)); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_Offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_Offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST_Scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_Scale", Vector2.one); }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.m_Props) m_Props[p.Key] = p.Value; }
    }

    /// <summary>Find gives one shader object per name; global values are kept in a table.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        private Shader() { }
        public int maximumLOD { get; set; } = -1;
        /// <summary>
        /// A name not seen before always yields a new shader here, whereas Unity's Shader.Find
        /// returns null when no shader of that name is available.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out Shader s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors32 = new Color32[0]; }
    }

    /// <summary>Reading material or materials gives this renderer's own copies of the shared materials, as the engine does.</summary>
    public class Renderer : Component
    {
        private Material[] m_Shared = new Material[0];
        private bool m_Instanced;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return m_Shared.Length > 0 ? m_Shared[0] : null; } set { m_Shared = new[] { value }; m_Instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } set { m_Shared = (Material[])(value ?? new Material[0]).Clone(); m_Instanced = false; } }
        public Material material { get { return materials.FirstOrDefault(); } set { sharedMaterial = value; m_Instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Shared = m_Shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    m_Instanced = true;
                }
                return (Material[])m_Shared.Clone();
            }
            set { sharedMaterials = value; m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];
        /// <summary>
        /// An index past the end grows the array here. Unity takes the count from positionCount and
        /// does not grow it on SetPosition.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { if (index >= m_Positions.Length) Array.Resize(ref m_Positions, index + 1); m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    /// <summary>Plain projection from the transform (scale ignored), orthographicSize or fieldOfView and the Screen; main is the first enabled camera tagged "MainCamera".</summary>
    public class Camera : Behaviour
    {
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera current { get; set; }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect
        {
            get { float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height; Rect r = rect; return new Rect(r.x * w, r.y * h, r.width * w, r.height * h); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; } }

        private float HalfHeightAt(float distance) { return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeightAt(l.z);
            if (hh == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (2f * hh * aspect) + 0.5f, l.y / (2f * hh) + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z);
            var l = new Vector3((position.x - 0.5f) * 2f * hh * aspect, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * l;
        }
        private Vector3 ViewportToScreenPoint(Vector3 position) { Rect r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        private Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(transform.position, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    /// <summary>The screen's size and dpi are plain values that the start or a test sets.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
        /// <summary>Builds the meshes of every dirty graphic (see Graphic.Rebuild).</summary>
        public static void ForceUpdateCanvases()
        {
            foreach (UI.Graphic g in FindObjectsOfType<UI.Graphic>()) if (g.isActiveAndEnabled) g.Rebuild(UI.CanvasUpdate.PreRender);
        }
    }

    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    /// <summary>What the UI graphics hand over for drawing: colour, mesh, material and texture.</summary>
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        public Material material { get; private set; }
        public Mesh mesh { get; private set; }
        public Texture texture { get; private set; }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public void SetMesh(Mesh mesh) { this.mesh = mesh; }
        /// <summary>
        /// The index is ignored and only one material is kept, unlike Unity's CanvasRenderer, which
        /// holds materialCount materials by index.
        /// </summary>
        public void SetMaterial(Material material, int index) { this.material = material; }
        public void SetTexture(Texture texture) { this.texture = texture; }
        public void Clear() { mesh = null; texture = null; material = null; }
    }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
    }

    /// <summary>Play/Stop state and the module settings the game sets; no particles exist.</summary>
    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_EmissionEnabled = true;
        private Vector3 m_ShapeBox = Vector3.one;

        public bool isPlaying { get { return m_Playing; } }
        public float time { get; set; }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public void Play() { ForEach(true, p => p.m_Playing = true); }
        public void Stop() { ForEach(true, p => { p.m_Playing = false; p.time = 0f; }); }
        public void Clear() { }
        public void Emit(int count) { }
        /// <summary>
        /// In Unity a system also counts as alive while particles it emitted still live after Stop.
        /// Here only the play flag of this system or its children decides.
        /// </summary>
        public bool IsAlive() { return gameObject.GetComponentsInChildren<ParticleSystem>(true).Any(p => p.m_Playing); }
        private void ForEach(bool withChildren, Action<ParticleSystem> a) { if (withChildren) foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) a(p); else a(this); }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_P;
            internal EmissionModule(ParticleSystem p) { m_P = p; }
            public bool enabled { get { return m_P.m_EmissionEnabled; } set { m_P.m_EmissionEnabled = value; } }
        }
        public struct ShapeModule
        {
            private readonly ParticleSystem m_P;
            internal ShapeModule(ParticleSystem p) { m_P = p; }
            public Vector3 box { get { return m_P.m_ShapeBox; } set { m_P.m_ShapeBox = value; } }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) { return m_Name != null && m_Name == name; }
    }

    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    /// <summary>No state machine: Play makes a state current for the length of the controller's clip of that name (zero if none); triggers are kept as set.</summary>
    public class Animator : Behaviour
    {
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private string m_State;
        private float m_StateStart;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
        /// <summary>True while a trigger set with SetTrigger has not been reset (a test reads what the code fired).</summary>
        public bool IsTriggerSet(string name) { return m_Triggers.Contains(name); }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_StateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime * ClipLength(stateName) / Math.Max(speed, 1e-6f));
        }
        private float ClipLength(string name)
        {
            AnimationClip clip = runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && c.name == name);
            return clip != null ? clip.length : 0f;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = ClipLength(m_State), elapsed = (Time.time - m_StateStart) * speed;
            // The state is dropped once more than its clip length has passed, so IsName fails from
            // then on. In Unity the animator stays in the state and normalizedTime simply grows
            // past 1. For example, a 2-second clip played at speed 1 reads normalizedTime 0.5
            // after 1 s and has no name after more than 2 s.
            if (m_State != null && elapsed > length) m_State = null;
            return new AnimatorStateInfo { m_Name = m_State, length = length, normalizedTime = length > 0f ? elapsed / length : 0f };
        }
    }

    public sealed class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    /// <summary>The legacy animation component: clips by name and which one plays; time does not advance.</summary>
    public sealed class Animation : Behaviour
    {
        private readonly List<AnimationState> m_States = new List<AnimationState>();
        public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }
        public void AddClip(AnimationClip clip, string newName) { m_States.RemoveAll(s => s.name == newName); m_States.Add(new AnimationState(newName, clip)); }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in m_States) o.enabled = false;
            s.enabled = true;
            return true;
        }
    }
}
