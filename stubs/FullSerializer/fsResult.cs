// Stand-in for FullSerializer: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FullSerializer
{
    /// <summary>
    /// The outcome of a serializer step: success, success with warnings, or failure, with messages.
    /// Results add up with +, a failure in either side making the sum a failure.
    /// </summary>
    public struct fsResult
    {
        private static readonly string[] s_NoMessages = new string[0];

        private bool m_Failed;
        private List<string> m_Messages;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Warn(string aWarning)
        {
            return new fsResult { m_Messages = new List<string> { aWarning } };
        }

        public static fsResult Fail(string aError)
        {
            return new fsResult { m_Failed = true, m_Messages = new List<string> { aError } };
        }

        public bool Succeeded { get { return !m_Failed; } }
        public bool Failed { get { return m_Failed; } }
        public bool HasWarnings { get { return !m_Failed && m_Messages != null && m_Messages.Count > 0; } }

        public IEnumerable<string> RawMessages { get { return m_Messages ?? (IEnumerable<string>)s_NoMessages; } }
        public string FormattedMessages { get { return string.Join(",\n", RawMessages.ToArray()); } }

        public fsResult AddMessages(fsResult aOther)
        {
            if (aOther.m_Messages == null || aOther.m_Messages.Count == 0)
                return this;
            var messages = new List<string>(RawMessages);
            messages.AddRange(aOther.m_Messages);
            return new fsResult { m_Failed = m_Failed, m_Messages = messages };
        }

        public static fsResult operator +(fsResult aLeft, fsResult aRight)
        {
            fsResult sum = aLeft.AddMessages(aRight);
            sum.m_Failed = aLeft.m_Failed || aRight.m_Failed;
            return sum;
        }

        public Exception AsException
        {
            get { return m_Failed ? new Exception(FormattedMessages) : null; }
        }

        public fsResult AssertSuccess()
        {
            if (m_Failed)
                throw AsException;
            return this;
        }
    }
}
