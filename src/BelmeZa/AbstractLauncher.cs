using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa.CommonInterface.Common;
using BelmeZa.Extension.Dotnet;
using BelmeZa.Extension.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;

namespace BelmeZa
{
    /// <summary>
    /// This is an abstract class for launch a 'list' of instance and delayed all actions inside these instances.
    /// </summary>
    /// <typeparam name="T">Type of instances</typeparam>
    /// 
    public abstract class AbstractLauncher<T> : MonoBehaviour
    {
        #region members
        public List<T> m_List;
        public bool m_LoadOnStart = true;
        public bool m_AutoParent = true;
        public bool m_SetDontDestroyable = false;
        public bool m_ForceDelayed = false;

        // Loading
        int m_CurrentIndexLoading = -1;
        IEnumerator m_PreLoader;
        IDelayedLoader m_DelayedLoader;
        IEnumerator m_PostLoader;

        static Action<object> m_StaticOnLaunched;
        public event Action<object> OnTargetsLaunched;

        [Obsolete("Use the event non static 'OnTargetsLaunched'")]
        public static event Action<object> OnLaunched
        {
            add
            {
				#pragma warning disable 0618
				// Lock-free add: retry until no other thread swapped the delegate between the read
				// and the exchange, so no subscriber is lost.
				Action<object> obj;
                Action<object> a = m_StaticOnLaunched;
                do
                {
                    obj = a;
                    Action<object> tmp = obj + value;
                    a = System.Threading.Interlocked.CompareExchange(ref m_StaticOnLaunched, tmp, obj);
                } while (a != obj);
				#pragma warning restore 0618
            }
            remove
            {
				#pragma warning disable 0618
                // Same retry loop as add; removing a handler that was never added leaves the
                // delegate unchanged.
                Action<object> obj;
                Action<object> a = m_StaticOnLaunched;
                do
                {
                    obj = a;
                    Action<object> tmp = obj - value;
                    a = System.Threading.Interlocked.CompareExchange(ref m_StaticOnLaunched, tmp, obj);
                } while (a != obj);
				#pragma warning restore 0618
            }
        }

        /// <summary>
        /// Shared by every launcher of the same T; the last assignment wins for all of them.
        /// </summary>
        protected static ILogger m_Debug = null;
        protected static ILogger MyDebug
        {
            get { return m_Debug; }
            set { m_Debug = value; }
        }

        // Pre-Loading
        bool m_IsStarted = false;
        bool m_IsCompleted = false;

        bool m_LoaderIsInit = false;
        bool m_PostLoaderIsInit = false;
        #endregion

        /// <summary>
        /// Number of instances to load
        /// </summary>
        public int CountObjectLoading
        {
            get
            {
                // A null list counts as zero instances rather than throwing.
                if (m_List.IsNotNullExt())
                {
                    return m_List.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Global progression of number of instance loaded
        /// </summary>
        public int ProgressionLoading
        {
            get
            {
                // Holds -1 until the loader exists, then the index of the object being created, so
                // it lags one step behind a finished count.
                return m_CurrentIndexLoading;
            }
        }
        #region MonoBehaviour
        protected void Start()
        {
            // DontDestroyOnLoad applies to the launcher itself only when children are parented to
            // it; otherwise each instance is flagged on its own.
            if (m_AutoParent && m_SetDontDestroyable && Application.isPlaying)
            {
                DontDestroyOnLoad(gameObject);
            }

            if (m_LoadOnStart)
            {
                Begin();
            }
        }
        /// <summary>
        /// Named Destroy, not OnDestroy, so Unity never calls it; it runs only when invoked
        /// explicitly.
        /// </summary>
        protected void Destroy()
        {
            m_List.Clear();
			OnTargetsLaunched = null;
            m_PreLoader = null;
            m_DelayedLoader = null;
            m_PostLoader = null;
        }
        /// <summary>
        /// Create all action to perfom before start loading.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        protected virtual IEnumerator CreatePreLoad()
        {
            return null;
        }
        /// <summary>
        /// Yield in this method when the loader finished.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        protected virtual IEnumerator CreatePostLoader()
        {
            return null;
        }
        /// <summary>
        /// Start launching all registred instances and all their actions.
        /// </summary>
        public void Begin()
        {
            // The pre-loader is created here, but Update only starts driving it on the next frame.
            m_PreLoader = CreatePreLoad();
            m_IsStarted = true;
        }
        protected void Update()
        {
            // Update does nothing until Begin has been called and nothing more once completed.
            if (!m_IsStarted || m_IsCompleted)
                return;

            // One pre-load step per frame; loading starts only after the pre-loader is exhausted.
            if (m_PreLoader != null && m_PreLoader.MoveNext())
                return;

            // Init before load all element
            if (!m_LoaderIsInit)
            {
                // Set before the call so CreateLoader runs once, even when it returns null.
                m_LoaderIsInit = true;
                m_DelayedLoader = CreateLoader();
                if (m_DelayedLoader == null)
                    MyDebug.Error("No delayedLoader specify in return of - CreateLoader -, please implement CreateLoader with a return not null.");
            }

            // Stop if no loader is specify
            if (m_DelayedLoader == null)
                return;

            // Read before MoveNext, so progress reports the index from the previous step.
            m_CurrentIndexLoading = m_DelayedLoader.CurrentIndex;

            // Check if load is not terminate
            if (m_DelayedLoader.MoveNext())
                return;

            // Init after load all element
            if (!m_PostLoaderIsInit)
            {
                // Listeners fire exactly once, after every object has been created and before the
                // post-loader begins.
                if (m_StaticOnLaunched != null)
                    m_StaticOnLaunched(this);

                if (OnTargetsLaunched != null)
                    OnTargetsLaunched(this);


                // A null post-loader completes the launcher on this same frame.
                m_PostLoader = CreatePostLoader();
                m_PostLoaderIsInit = true;
            }

            // Yield in CreatePostLoader implementation
            if (m_PostLoader != null && m_PostLoader.MoveNext())
                return;

            m_IsCompleted = true;
        }
        #endregion

        /// <summary>
        /// Create your - IDelayedLoader - to manage and loading the instantiated targets.
        /// </summary>
        /// <returns>An IDelayedLoader instance</returns>
        protected abstract IDelayedLoader CreateLoader();

        /// <summary>
        /// Instantiate the GameObject.
        /// </summary>
        /// <param name="aPrefab">Prefab To Instantiate</param>
        /// <returns>An IDelayedAction array</returns>
        protected virtual IDelayedAction[] InstantiateObject(object aPrefab)
        {
            // A prefab that is not a GameObject makes go null and the parent call below throws.
            GameObject go = Instantiate((UnityEngine.Object)aPrefab) as GameObject;

            if (m_AutoParent)
            {
                go.transform.ChangeParentExt(transform, true);
            }
            if (!m_AutoParent && m_SetDontDestroyable && Application.isPlaying)
            {
                DontDestroyOnLoad(go);
            }

            // Each returned action must report completion or an error before the next object is
            // created.
            return go.GetComponents<IDelayedAction>();
        }
    }
}
