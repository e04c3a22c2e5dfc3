using System.Threading;

namespace allalor.common.atomic
{
    /// <summary>
    /// A boolean whose compare-and-set is atomic across threads.
    /// </summary>
    public class AtomicBoolean
    {
        private int m_Value;

        public AtomicBoolean(bool aInitialValue)
        {
            m_Value = aInitialValue ? 1 : 0;
        }

        /// <summary>
        /// Sets the value to aUpdate only if it currently equals aExpected; true when it was set.
        /// </summary>
        public bool CompareAndSet(bool aExpected, bool aUpdate)
        {
            int expected = aExpected ? 1 : 0;
            return Interlocked.CompareExchange(ref m_Value, aUpdate ? 1 : 0, expected) == expected;
        }
    }
}
