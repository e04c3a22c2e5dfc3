/*
 * Keeps a window of at most the desired count of list indexes, from Begin inclusive to End
 * exclusive, centred on a middle index and clamped to the list length. Both setters raise
 * NeedUpdate; Updated copies the current values into the Previous properties and clears it.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollIndexBounds
    {
        #region public read-only var

        public int PreviousBegin { get; private set; }
        public int PreviousEnd { get; private set; }

        public int PreviousMid { get; private set; }

        public int Begin { get; private set; }
        public int End { get; private set; }

        public int Mid { get; private set; }
        public int MaxCount { get; private set; }

        public bool NeedUpdate { get; private set; }

        #endregion

        public bool MidIndexChanged {
            get { return !(this.Mid == this.PreviousMid); }
        }

        #region private var

        private readonly int m_MaxDesiredCount;
        private int m_MaxEnd;

        #endregion

        public VirtualScrollIndexBounds(int aMaxDesiredCount)
        {
            m_MaxDesiredCount = aMaxDesiredCount;

            m_MaxEnd = -1;
            Mid = -1;
        }

        public void Updated()
        {
            PreviousBegin = Begin;
            PreviousEnd = End;
            PreviousMid = Mid;

            NeedUpdate = false;
        }

        public void SetMaxEnd(int aMaxEnd)
        {
            if (m_MaxEnd == aMaxEnd)
            {
                return;
            }

            m_MaxEnd = aMaxEnd;

            // With a desired count of 10, a max end of 50 gives MaxCount 10 and End = Begin + 10,
            // while a max end of 4 gives MaxCount 4, End 4 and Begin 0.
            MaxCount = Mathf.Min(m_MaxEnd, m_MaxDesiredCount);

            End = MaxCount < m_MaxDesiredCount ? MaxCount : (Begin + MaxCount);

            if (End >= m_MaxEnd)
            {
                End = m_MaxEnd;
                Begin = Mathf.Max(0, End - MaxCount);
            }

            NeedUpdate = true;
        }

        public void SetMid(int aValue)
        {
            Mid = aValue;

            // With MaxCount 10 and a max end of 50, Mid 30 gives Begin 25 and End 35, while Mid 48
            // gives End 53, which is clamped to End 50 and Begin 40.
            Begin = MaxCount < m_MaxDesiredCount ? 0 : Mathf.Max(0, Mathf.CeilToInt(Mid - MaxCount * 0.5f));

            End = MaxCount < m_MaxDesiredCount ? MaxCount : (Begin + MaxCount);

            if (End >= m_MaxEnd)
            {
                End = m_MaxEnd;
                Begin = Mathf.Max(0, End - MaxCount);
            }

            NeedUpdate = true;
        }

        public bool Contains(int aIndex)
        {
            // The upper limit is the larger of End and the desired count, so with Begin 0, End 4
            // and a desired count of 10, indexes 0 to 9 are reported.
            return aIndex >= Begin && aIndex < Mathf.Max(End, m_MaxDesiredCount);
        }
    }
}
