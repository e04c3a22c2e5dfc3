using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// 继承MonoBehaviour的基类 加入几个常用组件 减小开销
    /// 推荐使用UnityBehaviour 而不是使用UnityEngine.MonoBehaviour 
    /// transform的访问性能慢 很多游戏直接缓存
    /// </summary>
    public abstract class UnityBehaviour : MonoBehaviour
    {
        /// <summary> 缓存gameObject </summary>
        private GameObject m_CurrentGameObject;
        /// <summary> 缓存Transform </summary>
        private Transform m_Transform;
        /// <summary> 缓存RectTransform </summary>
        private RectTransform m_RectTransform;

        /// <summary>
        /// Property, allows lazy loading
        /// </summary>
        public new GameObject gameObject
        {
            get
            {
                // Unity overloads == so a destroyed object compares equal to null; the cache is
                // then refetched from base instead of returning a dead reference.
                if (m_CurrentGameObject == null)
                {
                    m_CurrentGameObject = base.gameObject;
                }
                return m_CurrentGameObject;
            }
        }

        /// <summary>
        /// Property, allows lazy loading
        /// </summary>
        public new Transform transform
        {
            get
            {
                if (m_Transform == null)
                {
                    m_Transform = base.transform;
                }
                return m_Transform;
            }
        }

        /// <summary>
        /// Property, allows lazy loading
        /// </summary>
        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    // Yields null on a non-UI object, and the lookup repeats on every access since
                    // null is never cached.
                    m_RectTransform = GetComponent<RectTransform>();
                }
                return m_RectTransform;
            }
        }

        /// <summary>
        /// Releases the cached references so the destroyed component stops holding them. A subclass
        /// declaring its own OnDestroy hides this one and must call it.
        /// </summary>
        protected void OnDestroy()
        {
            m_CurrentGameObject = null;
            m_Transform = null;
            m_RectTransform = null;
        }
    }
}
