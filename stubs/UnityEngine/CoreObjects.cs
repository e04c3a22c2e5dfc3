// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Objects, game objects, components and the transform hierarchy. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public partial class Object
    {
        private static int s_NextId = 1;
        private readonly int m_InstanceId = s_NextId++;
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_InstanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return m_InstanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsDead(this); }

        internal static bool IsDead(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool deadA = IsDead(a), deadB = IsDead(b);
            if (deadA || deadB) return deadA && deadB;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsDead(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsDead(obj)) return;
            if (t > 0f) { EngineLoop.DestroyAfter(obj, t); return; }
            if (obj.m_DestroyQueued) return;
            obj.m_DestroyQueued = true;
            EngineLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so an asset is destroyed like any other
        /// object; Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsDead(obj)) EngineLoop.DestroyNow(obj); }
        internal virtual void OnDestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub marks the root of the target's hierarchy even when the target is a child;
            // Unity applies DontDestroyOnLoad only to root GameObjects and logs a warning for a
            // child.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object copy = Instantiate(original, parent, false);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original, parent, worldPositionStays);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.s_SceneObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal bool m_IsAsset;
        private Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsAsset = EngineLoop.BuildingAssets;
            if (!m_IsAsset) s_SceneObjects.Add(this);
            scene = SceneManager.GetActiveScene();
            m_Transform = components.Any(t => t == typeof(RectTransform)) ? new RectTransform() : new Transform();
            AttachComponent(m_Transform);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene { get; internal set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.parent) if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        /// <summary>
        /// This stub only compares strings, so an undefined tag just gives false; Unity reports an
        /// error when the tag is not defined in the project.
        /// </summary>
        public bool CompareTag(string other) { return tag == other; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            if (wasActive != activeInHierarchy) EngineLoop.HierarchyActivationChanged(this, !wasActive);
        }

        internal void ReplaceTransform(Transform t)
        {
            m_Components.Remove(m_Transform);
            m_Components.Insert(0, t);
            t.m_GameObject = this;
            m_Transform = t;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            c.name = name;
            m_Components.Add(c);
        }

        private readonly List<Type> m_Adding = new List<Type>();

        /// <summary>
        /// As the engine's serializer does for a new script: its serialized lists and arrays (public or
        /// [SerializeField], of a type it serializes) left null by the script start empty.
        /// </summary>
        private static void CreateSerializedLists(Component aComponent)
        {
            for (Type t = aComponent.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) || field.IsNotSerialized || field.IsInitOnly || field.GetValue(aComponent) != null) continue;
                    Type type = field.FieldType;
                    Type element = type.IsArray && type.GetArrayRank() == 1 ? type.GetElementType()
                        : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                    bool isSerialized = element != null && !element.IsGenericType && !element.IsArray && (element.IsPrimitive || element.IsEnum || element == typeof(string)
                        || typeof(Object).IsAssignableFrom(element) || (element.IsValueType && element.Namespace == "UnityEngine")
                        || (!element.IsAbstract && element.IsDefined(typeof(SerializableAttribute), false)));
                    if (!isSerialized) continue;
                    field.SetValue(aComponent, type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type));
                }
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(m_Transform);
                ReplaceTransform(rt);
                return rt;
            }
            // Two components that require each other (a controller and its view) are each added once.
            m_Adding.Add(componentType);
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null && !m_Adding.Any(t.IsAssignableFrom)) AddComponent(t);
            m_Adding.Remove(componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            if (c is MonoBehaviour) CreateSerializedLists(c);
            AttachComponent(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }
        private void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy && !m_IsAsset) return;
            if (!includeInactive && !m_ActiveSelf) return;
            result.AddRange(GetComponents(type));
            foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.CollectInChildren(type, includeInactive, result);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            for (Transform t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || m_IsAsset) result.AddRange(t.gameObject.GetComponents(type));
            return result.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !c.m_Destroyed) received |= Messages.Invoke(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Receivers are never required here, so the options argument is ignored and a
            // broadcast that reaches no component logs nothing; Unity logs an error for
            // RequireReceiver when no component takes the message.
            SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in s_SceneObjects.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null) return t.gameObject;
                }
                return null;
            }
            return s_SceneObjects.FirstOrDefault(g => !g.m_Destroyed && g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return s_SceneObjects.Where(g => !g.m_Destroyed && g.activeInHierarchy && g.tag == tag).ToArray(); }

        internal override void OnDestroyNow()
        {
            base.OnDestroyNow();
            s_SceneObjects.Remove(this);
        }
    }

    public partial class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_GameObject.GetComponentsInChildren(includeInactive, result); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return m_GameObject.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(methodName, value, options); }
        internal override void OnDestroyNow()
        {
            base.OnDestroyNow();
            m_GameObject?.m_Components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        protected internal Transform() { }

        internal void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
            m_Parent = other.m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(other)] = this;
            m_Children.AddRange(other.m_Children);
            foreach (Transform c in m_Children) c.m_Parent = this;
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (p != null && p.gameObject.m_IsAsset != gameObject.m_IsAsset && !p.gameObject.m_IsAsset) EngineLoop.MoveIntoScene(gameObject);
            if (wasActive != gameObject.activeInHierarchy) EngineLoop.HierarchyActivationChanged(gameObject, !wasActive);
        }
        private static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        /// <summary>
        /// A transform with no parent always gives 0 in this stub; Unity gives its index among the
        /// root objects of its scene.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent != null ? m_Parent.m_Children.IndexOf(this) : 0; }
        public void SetSiblingIndex(int index)
        {
            // Setting the sibling index of a root transform does nothing in this stub; Unity
            // reorders it among the scene's root objects.
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void DetachChildren() { foreach (Transform c in m_Children.ToArray()) c.SetParent(null); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }

        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : rotation * translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(Vector3 eulers, Space relativeTo) { if (relativeTo == Space.World) rotation = Quaternion.Euler(eulers) * rotation; else Rotate(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }
    }

    public enum Space { World, Self }

    public partial class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// This stub treats anchoredPosition as the local x and y, ignoring anchors and the
        /// parent's rect; in Unity the two agree only when the anchor reference point sits at the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
        /// <summary>
        /// Both offsets are worked out from anchoredPosition, sizeDelta and pivot alone, so anchors
        /// play no part here, unlike Unity. For example, with anchoredPosition (0,0), sizeDelta
        /// (100,100) and pivot (0.5,0.5), offsetMin is (-50,-50) and offsetMax is (50,50).
        /// </summary>
        public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); } set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); } }
        public Vector2 offsetMax { get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); } set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); } }
        /// <summary>
        /// The size of rect is always sizeDelta in this stub; in Unity it also adds the anchor
        /// spread times the parent's size, so stretched anchors give a different rect there.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }
        /// <summary>
        /// This stub writes size straight into sizeDelta; Unity first removes the part of the size
        /// that comes from the anchor spread across the parent.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
