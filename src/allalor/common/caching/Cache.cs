using System;
using System.Collections.Generic;

namespace allalor.common.caching
{
    /// <summary>
    /// Values by their own key (read from the value with the selector given at construction), plus
    /// any number of secondary keys: indexes that group the values by another key and are kept up
    /// to date as values are put, replaced or removed.
    /// </summary>
    public class Cache<TValue, TKey> where TValue : class
    {
        private interface IIndex
        {
            void Add(TValue aValue);
            void Remove(TValue aValue);
            void Clear();
        }

        /// <summary>
        /// The values grouped by a secondary key, in the order they were put. A value whose
        /// secondary key is null is not indexed.
        /// </summary>
        public class SecondaryKey<TSecondaryKey> : IIndex
        {
            private static readonly List<TValue> s_None = new List<TValue>();

            private readonly Func<TValue, TSecondaryKey> m_KeySelector;
            private readonly Dictionary<TSecondaryKey, List<TValue>> m_Groups = new Dictionary<TSecondaryKey, List<TValue>>();

            internal SecondaryKey(Func<TValue, TSecondaryKey> aKeySelector)
            {
                m_KeySelector = aKeySelector;
            }

            /// <summary>
            /// The values with this secondary key; empty when there is none.
            /// </summary>
            public IEnumerable<TValue> Get(TSecondaryKey aKey)
            {
                List<TValue> group;
                if (aKey == null || !m_Groups.TryGetValue(aKey, out group))
                    return s_None;
                return group.AsReadOnly();
            }

            void IIndex.Add(TValue aValue)
            {
                TSecondaryKey key = m_KeySelector(aValue);
                if (key == null)
                    return;
                List<TValue> group;
                if (!m_Groups.TryGetValue(key, out group))
                {
                    group = new List<TValue>();
                    m_Groups.Add(key, group);
                }
                group.Add(aValue);
            }

            void IIndex.Remove(TValue aValue)
            {
                TSecondaryKey key = m_KeySelector(aValue);
                List<TValue> group;
                if (key != null && m_Groups.TryGetValue(key, out group))
                    group.Remove(aValue);
            }

            void IIndex.Clear()
            {
                m_Groups.Clear();
            }
        }

        private readonly Func<TValue, TKey> m_KeySelector;
        private readonly Dictionary<TKey, TValue> m_Values = new Dictionary<TKey, TValue>();
        private readonly List<IIndex> m_SecondaryKeys = new List<IIndex>();

        public Cache(Func<TValue, TKey> aKeySelector)
        {
            if (aKeySelector == null)
                throw new ArgumentNullException("aKeySelector");
            m_KeySelector = aKeySelector;
        }

        public ICollection<TValue> Values
        {
            get { return m_Values.Values; }
        }

        public int Count
        {
            get { return m_Values.Count; }
        }

        /// <summary>
        /// Adds the value under its key, replacing the value that had the same key.
        /// </summary>
        public void Put(TValue aValue)
        {
            TKey key = m_KeySelector(aValue);
            TValue previous;
            if (m_Values.TryGetValue(key, out previous))
            {
                foreach (IIndex index in m_SecondaryKeys)
                    index.Remove(previous);
            }
            m_Values[key] = aValue;
            foreach (IIndex index in m_SecondaryKeys)
                index.Add(aValue);
        }

        /// <summary>
        /// The value with this key, or null.
        /// </summary>
        public TValue Get(TKey aKey)
        {
            TValue value;
            return aKey != null && m_Values.TryGetValue(aKey, out value) ? value : null;
        }

        public bool Remove(TKey aKey)
        {
            TValue previous;
            if (aKey == null || !m_Values.TryGetValue(aKey, out previous))
                return false;
            m_Values.Remove(aKey);
            foreach (IIndex index in m_SecondaryKeys)
                index.Remove(previous);
            return true;
        }

        public void Clear()
        {
            m_Values.Clear();
            foreach (IIndex index in m_SecondaryKeys)
                index.Clear();
        }

        /// <summary>
        /// Adds an index of the values by aKeySelector, filled at once with the values already held.
        /// </summary>
        public SecondaryKey<TSecondaryKey> AddSecondaryKey<TSecondaryKey>(Func<TValue, TSecondaryKey> aKeySelector)
        {
            var secondaryKey = new SecondaryKey<TSecondaryKey>(aKeySelector);
            IIndex index = secondaryKey;
            foreach (TValue value in m_Values.Values)
                index.Add(value);
            m_SecondaryKeys.Add(secondaryKey);
            return secondaryKey;
        }
    }
}
