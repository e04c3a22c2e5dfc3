using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    ///     Container class allowing meta indexing.
    ///     For example, if you have a container with indexes going from 0 to 20, even if you try to reack the 21st index, when
    ///     you number will be added to 0,
    ///     going through the numbers in the container.
    ///     You can setup a minimum value too, so in our example, you would setup a container with the same numbers on indexes
    ///     going from -10 to 10,
    ///     so you can do this[20] and it will return container[0], this[19] => container[1]
    ///     OR create a container from 0 to 30 and assign a begin index
    ///     Leaving the boundaries loop over other end index.
    ///     m_Begin indicates which index the iteration will be made on this[0].
    /// </summary>
    public class VirtualScrollListIndex : IEnumerable<int>, IEnumerator<int>
    {
        /// <summary>
        ///     Constructor using a maximum index and a begin offset.
        ///     The container will contain all indexes between aBegin and aEnd,having [0] as the index used to be zero indexed
        ///     without taking into account aBegin.
        ///     <example>
        ///         If you create a container with 30, 0. You will have a container[0] = 0,container[30] = 30.
        ///         If you create a container with 30, 10. You will have a container[0] = 10,container[30] = 30,container[31] = 0.
        ///         container[10] = 0,headContainer[21] = 30 |
        ///     </example>
        /// </summary>
        /// <param name="aMax">Maximum index</param>
        /// <param name="aBegin">Index we want to return with headContainer[0]</param>
        public VirtualScrollListIndex(int aMax, int aBegin)
            : this(0, aMax, aBegin) {}

        private VirtualScrollListIndex(int aMin, int aMax, int aBegin) {
            New(aMin, aMax, aBegin);
        }

        /// <summary>
        ///     Gets the minimal possible value the container will return with [0].
        /// </summary>
        public int Min {
            get;
            private set;
        }

        /// <summary>
        ///     Gets the maximum value the container will be able to return.
        /// </summary>
        public int Max {
            get;
            private set;
        }

        /// <summary>
        ///     Assign the container a minimum and maximum value allowed.
        ///     Considering min = 0, the headContainer[0] will return min, as headContainer[1] 1 until you get to the maximum where
        ///     it will
        ///     countinue from the minimum.
        /// </summary>
        public void New(int aMax, int aBegin) {
            New(0, aMax, aBegin);
        }

        private void New(int aMin, int aMax, int aBegin) {
            // Negative bounds are raised to zero, so a range can never begin below zero.
            Min = Mathf.Max(0, aMin);
            Max = Mathf.Max(0, aMax);
            m_Begin = aBegin;
            // int.MinValue marks that enumeration has not started, so the first MoveNext yields
            // m_Begin.
            m_Current = int.MinValue;
        }

        private int m_Begin;
        private int m_Current;

        /// <summary>
        ///     Indexer returning a value that has been "ring-cycled" to be inbound with min and max values.
        /// </summary>
        /// <param name="aIndex">An index</param>
        /// <returns>A valid index</returns>
        public int this[int aIndex] {
            get {
                // Example with Min 0, Max 30 and m_Begin 10: this[0] is 10, this[20] is 30 and
                // this[21] is 0. C# % keeps the sign of a negative index, and OffsetIndex then
                // moves it back into range.
                return OffsetIndex((aIndex - Min)%(Max + 1 - Min)) + Min;
            }
        }

        private int OffsetIndex(int aIndex) {
            int result;
            // Corrects by only one length, so it relies on the indexer first reducing aIndex below
            // Count.
            if (m_Begin + aIndex > Max) {
                result = (m_Begin + aIndex) - Max - 1;
            }
            else if (m_Begin + aIndex < Min) {
                // For a negative sum s this gives Max + s + 1. Example with Max 30: s = -1 gives
                // 30.
                result = (Max - Mathf.Abs(m_Begin + aIndex)) + 1;
            }
            else {
                result = (m_Begin + aIndex);
            }

            return result;
        }

        /// <summary>
        ///     Gets the number of possible elements you can get from headContainer[_].
        ///     Can be used as valid returned index with headContainer[Count] which equals headContainer[0].
        /// </summary>
        public int Count {
            get {
                return (Max - Min) + 1;
            }
        }

        #region IEnumerator<int> Members

        /// <summary>
        ///     DO NOT USE Dispose, doesn't do much.
        ///     Helper for foreach loops.
        /// </summary>
        public void Dispose() {}

        /// <summary>
        /// Visits every value once, starting at m_Begin, wrapping after Max back to Min, and
        /// stopping on returning to m_Begin.
        /// </summary>
        public bool MoveNext() {
            if (m_Current == int.MinValue) {
                m_Current = m_Begin;
            }
            else {
                m_Current++;
                if (m_Current > Max) {
                    m_Current = Min;
                }
                if (m_Current == m_Begin) {
                    return false;
                }
            }
            return true;
        }

        public void Reset() {
            m_Current = int.MinValue;
        }

        public int Current {
            get {
                return m_Current;
            }
        }

        object IEnumerator.Current {
            get {
                return Current;
            }
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns this rather than a fresh enumerator, so only one iteration can run at a time;
        /// each call resets the position so a new foreach starts again at m_Begin.
        /// </summary>
        public IEnumerator<int> GetEnumerator() {
            Reset();
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion
    }
}
