// Stand-in for the Facebook SDK for Unity (Facebook.Unity): not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    /// <summary>An app event as it was logged (LogAppEvent or LogPurchase).</summary>
    public class LoggedAppEvent
    {
        public string Name;
        public float? ValueToSum;
        public Dictionary<string, object> Parameters;
    }

    /// <summary>
    /// The SDK facade. Init succeeds at once (nothing to reach); the app events and purchases logged
    /// after it are kept in LoggedEvents. Nobody can sign in: a login answers with an error.
    /// </summary>
    public static class FB
    {
        public static readonly List<LoggedAppEvent> LoggedEvents = new List<LoggedAppEvent>();

        public static bool IsInitialized { get; private set; }
        public static int ActivateAppCount { get; private set; }

        /// <summary>Uninitializes the SDK and forgets the logged events (tests).</summary>
        public static void Reset()
        {
            IsInitialized = false;
            ActivateAppCount = 0;
            LoggedEvents.Clear();
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            RequireInit();
            ActivateAppCount++;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            RequireInit();
            if (callback != null) callback(new LoginResult());
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            RequireInit();
            LoggedEvents.Add(new LoggedAppEvent { Name = logEvent, ValueToSum = valueToSum, Parameters = parameters });
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            RequireInit();
            var allParameters = parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters);
            allParameters["fb_currency"] = currency ?? "USD";
            LoggedEvents.Add(new LoggedAppEvent { Name = "fb_mobile_purchase", ValueToSum = logPurchase, Parameters = allParameters });
        }

        private static void RequireInit()
        {
            if (!IsInitialized) throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init() first?");
        }

        private class LoginResult : ILoginResult
        {
            public string Error { get { return "No Facebook account is signed in on this device."; } }
            public bool Cancelled { get { return false; } }
            public string RawResult { get { return "{\"error\":\"not signed in\"}"; } }
        }
    }
}
