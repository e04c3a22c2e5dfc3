/*
 * Steps through a list of prefabs one at a time. Each call instantiates the next non-null entry
 * through the supplied function, then keeps reporting unfinished until every delayed action it
 * returned is completed, has an error, or is null. The launcher's Update calls MoveNext once per
 * frame and reads CurrentIndex as progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa.CommonInterface.Common;
using UnityEngine;

namespace BelmeZa
{
    public interface IDelayedLoader : IEnumerator
    {
        object Current { get; }
        int CurrentIndex { get; }
    }

    public class DelayedLoader : IDelayedLoader
    {
        public DelayedLoader(List<object> aObjects, Func<object, IDelayedAction[]> aInstantiateFunc, bool aForceDelayed = false)
        {
            m_Objects = aObjects;
            m_IntantiateFunc = aInstantiateFunc;
            m_ForceDelayed = aForceDelayed;
            m_CurIndex = -1;
            m_CurDelayedObject = null;
        }

        public object Current
        {
            // Throws from the list indexer before the first MoveNext (index -1) and after the list
            // is exhausted (index equals Count).
            get { return m_Objects[m_CurIndex]; }
        }

        public int CurrentIndex
        {
            get { return m_CurIndex; }
        }

        bool m_ForceDelayed;
        IDelayedAction[] m_CurDelayedObject;

        Func<object, IDelayedAction[]> m_IntantiateFunc;
        int m_CurIndex = -1;
        List<object> m_Objects;

        public bool MoveNext()
        {
            if (!Completed(m_CurDelayedObject))
                return true;
            else
                m_CurDelayedObject = null;

            // The else branch above cleared the finished actions, so this loop advances; entries
            // that are null or return no actions are skipped within the same call. Example: three
            // entries whose actions finish at once, with forced delay off, are all instantiated in
            // one call, which then returns false.
            while ((m_CurDelayedObject == null || m_CurDelayedObject.Length == 0) && ++m_CurIndex < m_Objects.Count)
            {
                var prefab = m_Objects[m_CurIndex];
                if (prefab != null)
                {
                    m_CurDelayedObject = m_IntantiateFunc(prefab);
                    if (!Completed(m_CurDelayedObject) || m_ForceDelayed)
                    {
                        return true; // Launch another actions            
                    }
                    m_CurDelayedObject = null;
                }
            }
            return false;
        }

        private bool Completed(IDelayedAction[] aObject)
        {
            bool isCompleted = true;
            if (aObject != null)
            {
                foreach (var action in aObject)
                {
                    if (action != null && !action.ErrorFound && !action.IsCompleted)
                    {
                        return false; // Don't launch another actions
                    }
                }
            }
            return isCompleted;
        }

        public void Reset() { }
    }
}
