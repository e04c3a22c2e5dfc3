/*
 * Pairs an RData value with an arbitrary data object for one list entry and exposes both
 * read-only; Destroy clears both references, after which both properties return null.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollEntry : IDestroyable, IVirtualScrollEntry
    {
        private object m_Data;
        private RData m_RData;

        public VirtualScrollEntry(RData aRData, object aData)
        {
            m_RData = aRData;
            m_Data = aData;
        }

        #region IVirtualScrollEntry

        public virtual RData RData
        {
            get { return m_RData; }
        }

        public virtual object Data
        {
            get { return m_Data; }
        }

        public void Destroy()
        {
            m_Data = null;
            m_RData = null;
        }

        #endregion
    }
}
