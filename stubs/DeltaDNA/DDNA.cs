// Stand-in for the DeltaDNA analytics SDK: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace DeltaDNA
{
    /// <summary>
    /// The SDK entry point. StartSDK starts a session; events recorded while started are kept in
    /// RecordedEvents (nothing is sent anywhere). Engagements are answered from EngageResponses (by
    /// decision point), else with an empty response (no decision).
    /// </summary>
    public class DDNA
    {
        private static DDNA s_Instance;

        public static DDNA Instance
        {
            get { return s_Instance ?? (s_Instance = new DDNA()); }
        }

        /// <summary>Forgets the instance (tests).</summary>
        public static void Reset()
        {
            s_Instance = null;
        }

        public string ClientVersion { get; set; }
        public Logger.Level LoggingLevel { get; private set; }
        public bool HasStarted { get; private set; }
        public string EnvironmentKey { get; private set; }
        public string CollectURL { get; private set; }
        public string EngageURL { get; private set; }

        public readonly List<GameEvent> RecordedEvents = new List<GameEvent>();
        public readonly Dictionary<string, Dictionary<string, object>> EngageResponses = new Dictionary<string, Dictionary<string, object>>();

        public void SetLoggingLevel(Logger.Level aLevel)
        {
            LoggingLevel = aLevel;
        }

        public void StartSDK(string aEnvironmentKey, string aCollectURL, string aEngageURL)
        {
            EnvironmentKey = aEnvironmentKey;
            CollectURL = aCollectURL;
            EngageURL = aEngageURL;
            HasStarted = true;
        }

        public void StopSDK()
        {
            HasStarted = false;
        }

        /// <summary>Events recorded before StartSDK or after StopSDK are dropped.</summary>
        public void RecordEvent(GameEvent aEvent)
        {
            if (aEvent == null) throw new ArgumentNullException("aEvent");
            if (HasStarted) RecordedEvents.Add(aEvent);
        }

        /// <summary>
        /// Answers at once; a null response (SDK not started) means the request failed.
        /// </summary>
        public void RequestEngagement(Engagement aEngagement, Action<Dictionary<string, object>> aCallback)
        {
            if (aEngagement == null) throw new ArgumentNullException("aEngagement");
            Dictionary<string, object> response = null;
            if (HasStarted)
            {
                Dictionary<string, object> set;
                response = EngageResponses.TryGetValue(aEngagement.DecisionPoint, out set)
                    ? new Dictionary<string, object>(set)
                    : new Dictionary<string, object>();
            }
            if (aCallback != null) aCallback(response);
        }
    }

    public class Logger
    {
        public enum Level
        {
            DEBUG = 0,
            INFO = 1,
            WARNING = 2,
            ERROR = 3,
        }
    }
}
