// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// MonoBehaviour, the messages called by name, coroutines and the frame loop that the start (stubs/Player) runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines.Where(c => c.m_Root == routine).ToArray()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        /// <summary>
        /// Every coroutine gets an m_MethodName, so this also stops coroutines started from an
        /// IEnumerator. Unity's string overload stops only coroutines started by name.
        /// </summary>
        public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines.Where(c => c.m_MethodName == methodName).ToArray()) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Waiting;
        private float m_WaitUntil;
        internal bool m_EndOfFrame;
        /// <summary>Ended by an exception: a coroutine waiting on it is never resumed, as in the engine.</summary>
        internal bool m_Faulted;
        public bool IsDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            IsDone = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines.Remove(this);
        }

        internal bool Ready
        {
            get
            {
                switch (m_Waiting)
                {
                    case null: return true;
                    case WaitForSeconds w: return Time.time >= m_WaitUntil;
                    case WaitForSecondsRealtime w: return Time.realtimeSinceStartup >= m_WaitUntil;
                    // Asked once a frame, from the frame after the yield on, as the engine asks it.
                    case CustomYieldInstruction y: return !y.keepWaiting;
                    case Coroutine c: return c.IsDone && !c.m_Faulted;
                    case AsyncOperation op: return op.isDone;
                    default: return true;
                }
            }
        }

        internal void Step()
        {
            while (!IsDone && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_Faulted = true; Stop(); return; }
                if (IsDone) return;
                if (!moved) { m_Stack.Pop(); continue; }
                object y = top.Current;
                m_Waiting = y;
                m_EndOfFrame = y is WaitForEndOfFrame;
                switch (y)
                {
                    case WaitForSeconds w: m_WaitUntil = Time.time + w.m_Seconds; return;
                    case WaitForSecondsRealtime w: m_WaitUntil = Time.realtimeSinceStartup + w.waitTime; return;
                    case CustomYieldInstruction custom: return;
                    case Coroutine c: if (c.IsDone && !c.m_Faulted) continue; return;
                    case IEnumerator nested: m_Waiting = null; m_Stack.Push(nested); continue;
                    default: return;
                }
            }
            if (!IsDone && m_Stack.Count == 0) Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// keepWaiting is fixed at false here. In Unity it stays true until waitTime of real time
        /// has passed. Coroutine waits on this type through its own realtimeSinceStartup check, but
        /// code that polls keepWaiting or MoveNext directly sees it finish at once.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    /// <summary>An operation that finishes over frames; the stand-in completes it when its work is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        public bool isDone { get { return m_IsDone; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            progress = 1f;
            m_IsDone = true;
            completed?.Invoke(this);
        }
    }

    /// <summary>Finds and calls the engine's messages (Awake, Start, Update …) by name, as the engine does.</summary>
    internal static partial class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            return s_Cache[(type, name)] = found;
        }

        public static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

        public static bool Invoke(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
    }

    /// <summary>
    /// The engine's part: the start (stubs/Player) or a test calls <see cref="Step"/> once a frame.
    /// Order per frame: Start for new behaviours, invokes, trigger messages, Update, coroutines, navigation agents' moves, LateUpdate, end-of-frame coroutines, destroys.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<(Object obj, float time)> s_TimedDestroys = new List<(Object, float)>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();
        private static int s_AssetDepth;

        private class Invocation { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; }

        /// <summary>True while the start builds prefabs and other assets: the objects made then stay out of the scene.</summary>
        public static bool BuildingAssets { get { return s_AssetDepth > 0; } }
        public static IDisposable AssetScope() { s_AssetDepth++; return new Scope(() => s_AssetDepth--); }
        private sealed class Scope : IDisposable
        {
            private Action m_End;
            public Scope(Action end) { m_End = end; }
            public void Dispose() { m_End?.Invoke(); m_End = null; }
        }

        public static bool QuitRequested { get; internal set; }
        public static float FrameDeltaTime { get; set; } = 1f / 30f;

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            // No FixedUpdate message is ever sent, unlike Unity, which calls FixedUpdate on a
            // fixed timestep. A coroutine yielding WaitForFixedUpdate falls to the default case
            // and resumes at the next StepCoroutines(false) pass.
            Time.BeginFrame(FrameDeltaTime);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) CallStart(mb);
            RunInvokes();
            Physics.SendTriggerMessages();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (IsRunning(mb)) Messages.Invoke(mb, "Update");
            StepCoroutines(false);
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>()) agent.Move(Time.deltaTime);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (IsRunning(mb)) Messages.Invoke(mb, "LateUpdate");
            StepCoroutines(true);
            foreach (var timed in s_TimedDestroys.ToArray())
                if (Time.time >= timed.time) { s_TimedDestroys.Remove(timed); Object.Destroy(timed.obj); }
            FlushDestroys();
        }

        /// <summary>Runs frames until the program quits or the limit passes; returns the frames run.</summary>
        public static int Run(int maxFrames, Func<bool> until = null)
        {
            int n = 0;
            while (n < maxFrames && !QuitRequested && (until == null || !until())) { Step(); n++; }
            return n;
        }

        /// <summary>
        /// Removes every object, those made while others were removed too, and resets the clock: a fresh
        /// engine (used between tests).
        /// </summary>
        public static void Reset()
        {
            // Objects made while the others go (a singleton looked up in an OnDestroy) go as well.
            for (int i = 0; i < 10; i++)
            {
                GameObject[] roots = GameObject.s_SceneObjects.Where(g => !g.m_Destroyed && g.transform.parent == null).ToArray();
                if (roots.Length == 0) break;
                foreach (GameObject go in roots) DestroyNow(go);
            }
            s_Behaviours.Clear(); s_DestroyQueue.Clear(); s_TimedDestroys.Clear(); s_Invokes.Clear();
            Physics.ResetTriggers();
            GameObject.s_SceneObjects.Clear();
            QuitRequested = false;
            Time.Reset();
        }

        /// <summary>Calls the static methods marked [RuntimeInitializeOnLoadMethod] of that load type, as the engine does at start.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly, RuntimeInitializeLoadType loadType)
        {
            foreach (Type type in assembly.GetTypes())
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attr != null && attr.loadType == loadType && m.GetParameters().Length == 0) m.Invoke(null, null);
                }
        }

        /// <summary>Tells every behaviour that the application is paused or resumed.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (IsRunning(mb)) Messages.Invoke(mb, "OnApplicationPause", paused);
        }

        internal static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed) Messages.Invoke(mb, "OnApplicationQuit");
        }

        private static bool IsRunning(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Started && mb.m_Enabled && mb.gameObject.activeInHierarchy; }

        private static void CallStart(MonoBehaviour mb)
        {
            if (mb.m_Started || mb.m_Destroyed || !mb.m_Awoken || !mb.m_Enabled || !mb.gameObject.activeInHierarchy) return;
            mb.m_Started = true;
            Messages.Invoke(mb, "Start");
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                    if (!co.IsDone && co.m_EndOfFrame == endOfFrame && co.Ready) co.Step();
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.Target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (Time.time < inv.Time) continue;
                if (inv.Repeat > 0f) inv.Time += inv.Repeat; else s_Invokes.Remove(inv);
                if (inv.Target.isActiveAndEnabled || inv.Repeat <= 0f) Messages.Invoke(inv.Target, inv.Method);
            }
        }
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) { s_Invokes.Add(new Invocation { Target = mb, Method = method, Time = Time.time + time, Repeat = repeat }); }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { s_Invokes.RemoveAll(i => i.Target == mb && (method == null || i.Method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return s_Invokes.Any(i => i.Target == mb && i.Method == method); }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.m_IsAsset) return;
            s_Behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Activate(mb);
        }

        internal static void MoveIntoScene(GameObject go)
        {
            foreach (Transform t in Walk(go.transform))
            {
                GameObject g = t.gameObject;
                if (!g.m_IsAsset) continue;
                g.m_IsAsset = false;
                GameObject.s_SceneObjects.Add(g);
                foreach (Component c in g.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            }
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Invoke(mb, "Awake");
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.m_Enabled) Messages.Invoke(mb, "OnEnable");
        }

        internal static IEnumerable<Transform> Walk(Transform root)
        {
            yield return root;
            foreach (Transform child in root.m_Children.ToArray())
                foreach (Transform t in Walk(child)) yield return t;
        }

        internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !s_Behaviours.Contains(mb)) continue;
                if (nowActive) Activate(mb);
                else
                {
                    if (mb.m_Enabled && mb.m_Awoken) Messages.Invoke(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) HierarchyActivationChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !s_Behaviours.Contains(mb) || !mb.gameObject.activeInHierarchy) return;
            if (b.m_Enabled) Activate(mb);
            else if (mb.m_Awoken) Messages.Invoke(mb, "OnDisable");
        }

        internal static void QueueDestroy(Object obj) { s_DestroyQueue.Add(obj); }
        internal static void DestroyAfter(Object obj, float t) { s_TimedDestroys.Add((obj, Time.time + t)); }

        internal static void FlushDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                if (!obj.m_Destroyed) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                // As the engine does, an object's own components go before its children's (a view
                // clearing its child list in OnDestroy still finds it), each told if it was active.
                foreach (var (t, active) in Walk(go.transform).Select(t => (t, t.gameObject.activeInHierarchy)).ToList())
                {
                    foreach (Component c in t.gameObject.m_Components.ToArray()) DestroyComponent(c, active);
                    t.gameObject.OnDestroyNow();
                }
                go.transform.m_Parent?.m_Children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
            }
            else obj.OnDestroyNow();
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.m_Enabled && mb.m_Awoken) Messages.Invoke(mb, "OnDisable");
                mb.StopAllCoroutines();
                if (mb.m_Awoken) Messages.Invoke(mb, "OnDestroy");
                CancelInvoke(mb, null);
                s_Behaviours.Remove(mb);
            }
            c.OnDestroyNow();
        }

        /// <summary>Unloads the scene: destroys every root object not kept with DontDestroyOnLoad.</summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in GameObject.s_SceneObjects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) DestroyNow(go);
        }
    }

    /// <summary>Copies a game object with its children and components, as Object.Instantiate does.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>(), typeof(ScriptableObject));
                copy.name = so.name + "(Clone)";
                (copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                return copy;
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Cannot instantiate " + original.GetType());
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            using (EngineLoop.AssetScope()) clone = CopyHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map, typeof(Component));
                    (pair.Value as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                }
            clone.transform.SetParent(parent, worldPositionStays);
            EngineLoop.MoveIntoScene(clone);
            bool active = clone.activeInHierarchy;
            if (active) EngineLoop.HierarchyActivationChanged(clone, true);
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            Transform st = source.transform;
            if (st is RectTransform srt)
            {
                var rt = new RectTransform { anchorMin = srt.anchorMin, anchorMax = srt.anchorMax, pivot = srt.pivot, sizeDelta = srt.sizeDelta };
                go.ReplaceTransform(rt);
            }
            Transform t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_Children)
                CopyHierarchy(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stopAt)
        {
            for (Type t = from.GetType(); t != null && t != stopAt && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool engineState = t.Assembly == typeof(Object).Assembly;
                    if (!engineState && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
                }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a when depth < 8:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                    return arr;
            }
            Type type = value.GetType();
            if (depth < 8 && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CloneValue(item, map, depth + 1));
                return list;
            }
            if (depth < 8 && type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in AllFields(type)) if (!f.IsNotSerialized) f.SetValue(copy, CloneValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // An instance of a class not marked [Serializable] is handed over as is, so the clone
            // shares it with the original. Unity does not serialize such a field, so there the
            // clone keeps what its own constructor set.
            return value;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) yield return f;
        }
    }
}
