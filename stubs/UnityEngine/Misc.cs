// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Smaller engine services: assertions, JSON to fields, rect-transform helpers, gizmos (no drawing), a local social platform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>Fills the public and [SerializeField] fields of a new object from JSON, as the engine's JsonUtility does (no dictionaries, no properties).</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return Read(doc.RootElement, type);
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
        }
        private static void Fill(JsonElement e, object target)
        {
            (target as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, Read(v, f.FieldType));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
        private static object Read(JsonElement e, Type type)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
            if (type.IsEnum) return Enum.ToObject(type, e.ValueKind == JsonValueKind.Number ? e.GetInt64() : 0L);
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsPrimitive || type == typeof(decimal)) return e.ValueKind == JsonValueKind.Number ? Convert.ChangeType(e.GetDouble(), type) : Activator.CreateInstance(type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                if (e.ValueKind == JsonValueKind.Array) foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(x, item));
                if (!type.IsArray) return list;
                Array arr = Array.CreateInstance(item, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (typeof(Object).IsAssignableFrom(type)) return null;
            object obj = Activator.CreateInstance(type, true);
            if (e.ValueKind == JsonValueKind.Object) Fill(e, obj);
            return obj;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Without a camera the screen point is the world point (overlay canvas); with one, the camera's plain projection.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }
        /// <summary>Where the screen point's ray meets the rectangle's plane, in the rectangle's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Vector3 normal = rect.rotation * Vector3.forward;
            float denom = Vector3.Dot(normal, ray.direction);
            if (Math.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(normal, rect.position - ray.origin) / denom;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(t));
            return true;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view while
        /// gizmos are being drawn.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws a solid sphere in the Scene view
        /// while gizmos are being drawn.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>
    /// The social API: its calls go to the active platform (a plugin sets its own as Active when it is
    /// activated); by default the engine's local platform, where authentication succeeds and reported progress
    /// and scores are kept in memory.
    /// </summary>
    public static class Social
    {
        private static ISocialPlatform s_Active;

        public static ISocialPlatform Active { get { return s_Active ?? (s_Active = new Local()); } set { s_Active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        /// <summary>What the local platform's Authenticate reports (default: success).</summary>
        public static bool AuthenticationSucceeds { get; set; } = true;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }

        private sealed class Local : ISocialPlatform
        {
            private readonly LocalUser m_User = new LocalUser();
            private readonly Dictionary<string, double> m_Progress = new Dictionary<string, double>();
            private readonly Dictionary<string, long> m_Scores = new Dictionary<string, long>();

            public ILocalUser localUser { get { return m_User; } }
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) { m_Progress[achievementID] = progress; callback?.Invoke(true); }
            public void ReportScore(long score, string board, Action<bool> callback) { m_Scores[board] = score; callback?.Invoke(true); }
            public void LoadAchievements(Action<IAchievement[]> callback)
            {
                var list = new List<IAchievement>();
                foreach (var p in m_Progress) list.Add(new Achievement { id = p.Key, percentCompleted = p.Value });
                callback?.Invoke(list.ToArray());
            }
            public ILeaderboard CreateLeaderboard() { return new Leaderboard(m_Scores); }
        }
        private sealed class LocalUser : ILocalUser
        {
            public string userName { get { return authenticated ? "Local User" : ""; } }
            public string id { get { return authenticated ? "0" : ""; } }
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = AuthenticationSucceeds; callback?.Invoke(authenticated); }
        }
        private sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }
        private sealed class Score : IScore
        {
            public long value { get; set; }
        }
        private sealed class Leaderboard : ILeaderboard
        {
            private readonly Dictionary<string, long> m_Scores;
            public Leaderboard(Dictionary<string, long> scores) { m_Scores = scores; }
            public string id { get; set; }
            public SocialPlatforms.Range range { get; set; } = new SocialPlatforms.Range(1, 10);
            public IScore localUserScore { get; private set; } = new Score();
            public void LoadScores(Action<bool> callback)
            {
                localUserScore = new Score { value = id != null && m_Scores.TryGetValue(id, out long v) ? v : 0 };
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }

    public struct Range
    {
        public int from;
        public int count;
        public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
    }

    /// <summary>A social platform: the engine's own, or a plugin's.</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        ILeaderboard CreateLeaderboard();
    }

    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }
    public interface IScore
    {
        long value { get; set; }
    }
    public interface ILeaderboard
    {
        string id { get; set; }
        Range range { get; set; }
        IScore localUserScore { get; }
        void LoadScores(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        /// <summary>
        /// Does nothing in this stub; in Unity it sets whether iOS shows its own banner when an
        /// achievement is completed.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        /// <summary>Throws AssertionException when the value is null (or a destroyed engine object).</summary>
        public static void IsNotNull<T>(T value, string message = null) where T : class
        {
            // This stub runs the check in every build, while Unity's Assert methods are marked
            // Conditional("UNITY_ASSERTIONS"), so their calls are removed from builds that do not
            // define that symbol.
            if (value is Object o ? o == null : value == null) throw new AssertionException("Value was Null", message);
        }
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Here so that the game's `using UnityEngine.Profiling;` compiles; nothing of it is called.</summary>
    public static class Profiler { }
}

namespace UnityEngine.Windows
{
    /// <summary>Here so that the game's `using UnityEngine.Windows;` compiles; nothing of it is called.</summary>
    public static class Crypto { }
}
