/*
 * Tests whether every property on a log4net event needs fixing.
 */
using System.Collections.Generic;
using log4net.Core;

namespace BelmeZa {
    public static class LoggingEventExtensions {

        public static bool CanFixProperties(this LoggingEvent aLogEvt) {
            bool lbResult = false;
            // Null or empty properties give false; otherwise the result stays true only while each
            // value implements IFixingRequired, so one plain string value makes it false.
            if (aLogEvt.Properties != null && aLogEvt.Properties.Count > 0) {
                lbResult = true;
                foreach (KeyValuePair<string, object> lKeyValue in (IEnumerable<KeyValuePair<string, object>>)aLogEvt.Properties) {
                    object lEntry = lKeyValue.Value;
                    lbResult = lbResult && (lEntry is IFixingRequired);
                }
            }
            return lbResult;
        }

    }
}
