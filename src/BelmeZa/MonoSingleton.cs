using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// A behaviour with one instance: the first one that wakes, else the one found in the scene, else one
    /// created on a new game object on first use. Init runs once, when the instance is taken.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        public static bool IsInstantiated
        {
            get { return s_Instance != null; }
        }

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    T found = FindObjectOfType<T>();
                    if (found != null) (found as MonoSingleton<T>).Register();
                    else if (!typeof(T).IsAbstract) new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_Instance;
            }
        }

        protected virtual void Awake()
        {
            Register();
        }

        private void Register()
        {
            if (s_Instance != null) return;
            s_Instance = this as T;
            Init();
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(s_Instance, this)) s_Instance = null;
        }
    }
}
