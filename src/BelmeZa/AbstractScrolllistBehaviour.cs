using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Base of the list components that live on the functionalities container: keeps the shared
    /// config handed over in Init.
    /// </summary>
    public abstract class AbstractScrolllistBehaviour : UnityBehaviour, IVirtualScrollListComponent
    {
        protected IVirtualScrollListConfig m_Config;

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
        }

        protected void OnDestroy()
        {
            m_Config = null;
            base.OnDestroy();
        }
    }
}
