/*
 * Pairs a log message with a Unity Object context so that both travel through log4net as one event
 * message.
 */
using UnityEngine;

namespace BelmeZa {
    public class LogMessageWithContext {
        public LogMessageWithContext() {
        }

        public LogMessageWithContext(object aMessage, Object aContext) {
            Message = aMessage;
            Context = aContext;
        }

        public object Message {
            get;
            set;
        }
        public Object Context {
            get;
            set;
        }

        /// <summary>
        /// A null message renders as an empty string, which is the case for the context-only
        /// wrapper built by LogException.
        /// </summary>
        public override string ToString() {
            if (Message == null) {
                return string.Empty;
            }
            return Message.ToString();
        }
    }
}
