using System;
using System.Collections.Generic;

namespace BelmeZa
{
    /// <summary>Keeps up to a number of spare objects; Take reuses one or makes a new one.</summary>
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> m_Items = new Stack<T>();
        private readonly int m_MaxSize;
        private readonly Func<T> m_Factory;

        public ObjectPool(int aMaxSize, Func<T> aFactory)
        {
            m_MaxSize = aMaxSize;
            m_Factory = aFactory;
        }

        public T Take()
        {
            return m_Items.Count > 0 ? m_Items.Pop() : m_Factory();
        }

        public void Put(T aItem)
        {
            if (m_Items.Count < m_MaxSize) m_Items.Push(aItem);
        }
    }
}
