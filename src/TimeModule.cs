/*
 * Keeps a ticking server clock, play-time counters, numbered time contexts and delayed callbacks.
 * When the module is ready, it subscribes to pause and save events, creates three contexts and
 * registers for updates. OnUpdate counts each delayed callback down by the delta of that
 * callback's context. A pause records the server time and device uptime, and
 * CalculatePauseDuration later advances the clock by the uptime that elapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class TimeModule : AbstractModule<TimeModule>, IDeltaTimeProvider, IUpdatable
{
    public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    
    public DateTime ServerTime
    { get { return mServerTime.CurrentTime; } }

    /// <summary>
    /// Milliseconds since the Unix epoch; one second past the epoch reads as 1000.
    /// </summary>
    public double ServerTimestamp
    { get { return (mServerTime.CurrentTime - UnixEpoch).TotalMilliseconds; } }

    public float TotalPlayTime
    { get; private set; }
    
    public float SessionPlayTime
    { get; private set; }
    
    public double TimeElapsedDuringPause
    { get; private set; }

    private readonly allalor.common.time.Clock mServerTime = new allalor.common.time.Clock();

    private Coroutine mUpdatePlayTimeCoroutine;

    /// <summary>
    /// Indexed by context id, so valid ids run from 0 to 3.
    /// </summary>
    private readonly TimeContext[] mTimeContextMap = new TimeContext[4];

    private DateTime mPauseDateTime;

    private double mPauseTimestamp;

    /// <summary>
    /// Caches parsed time strings so each string is parsed only once.
    /// </summary>
    private readonly Dictionary<string, double> mTimeStringCache = new Dictionary<string, double>();

    private readonly List<DelayedCallback> mDelayedCallbackList = new List<DelayedCallback>();

    /// <summary>
    /// Unsubscribes from the application pause, save state and update events.
    /// </summary>
    protected override void Destroy()
    {
        // Each unsubscribe is skipped when its singleton no longer exists.
        if (MonoSingleton<ApplicationManager>.IsInstantiated)
        {
            MonoSingleton<ApplicationManager>.Instance.ApplicationPaused -= OnApplicationPaused;
        }
        
        if (MonoSingleton<SaveModule>.IsInstantiated)
        {
            MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;
            MonoSingleton<SaveModule>.Instance.SaveStateSaving -= OnSaveStateSaving;
        }

        if (MonoSingleton<UpdateManager>.IsInstantiated)
        {
            MonoSingleton<UpdateManager>.Instance.Unregister(this);
        }
    }
    
    /// <summary>
    /// Callback occurs when all singletons are ready.
    /// Subscribes to the application pause and save state events, creates the time contexts and registers for updates.
    /// </summary>
    protected override void OnModuleReady()
    {   
        MonoSingleton<ApplicationManager>.Instance.ApplicationPaused += OnApplicationPaused;
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded += OnSaveStateLoaded;
        MonoSingleton<SaveModule>.Instance.SaveStateSaving += OnSaveStateSaving;

        CreateTimeContext(ETimeContext.General);
        CreateTimeContext(ETimeContext.Convention);
        CreateTimeContext(ETimeContext.Unscaled);
        
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }
    
    /// <summary>
    /// Callback occurs when the template files are updated
    /// </summary>
    protected override void OnTemplateFilesUpdated()
    {
    }
    
    /// <summary>
    /// Callback occurs when save state unloaded, to reset the runtime saved data
    /// </summary>
    protected override void OnSaveStateUnloaded()
    {
        StopUpdatingPlayTime ();
    }

    public void OnUpdate()
    {
        // Iterates over a copy so callbacks can register or cancel entries during the pass. The
        // Contains check skips any entry cancelled earlier in the same pass.
        var snapshot = mDelayedCallbackList.ToArray();
        foreach (var callback in snapshot)
        {
            if (!mDelayedCallbackList.Contains(callback))
                continue;

            callback.Delay -= callback.TimeContext.DeltaTime;

            if (callback.Delay > 0)
                continue;

            // The entry is removed before it is invoked, so a callback that registers itself again
            // is not removed.
            mDelayedCallbackList.Remove(callback);
            callback.Callback();
        }
    }

    /// <summary>
    /// Plain scaled delta, used by SuspendForSeconds when the requested context is missing.
    /// </summary>
    public float DeltaTime
    { get { return Time.deltaTime; } }

    public void InitializeServerTime()
    {
        // The stored server timestamp is read as seconds here, while ServerTimestamp reports
        // milliseconds.
        mServerTime.CurrentTime = UnixEpoch.AddSeconds(MonoSingleton<ApplicationManager>.Instance.GameStatusData.ServerTimestamp);
        mServerTime.StartTicking();
    }

    public double GetTimestampDifference(double aTimestamp)
    {
        // A positive result means the timestamp lies in the future, in milliseconds.
        return aTimestamp - ServerTimestamp;
    }

    public bool IsServerPastTimestamp(double aTimestamp)
    {
        return ServerTimestamp > aTimestamp;
    }

    public bool IsWithinTimeRange(double aStart = 0d, double aEnd = 0d)
    {
        // A zero bound leaves that side open; the start is inclusive and the end exclusive. With
        // start 0 and end 5000, the result is true while ServerTimestamp is below 5000.
        return (aStart.ApproximatesToDouble(0d) || (ServerTimestamp >= aStart)) &&
            (aEnd.ApproximatesToDouble(0d) || (ServerTimestamp < aEnd));
    }
    
    public double ToTimestamp(string aString)
    {
        try
        {
            double unixTime;
            if (mTimeStringCache.TryGetValue(aString, out unixTime))
            {
                return unixTime;
            }

            var dateTime = DateTime.Parse(aString);
            unixTime = dateTime.ToUnixTime();

            mTimeStringCache.Add(aString, unixTime);

            return unixTime;
        }
        catch (Exception)
        {
            // Parse failures return 0 and are not cached.
            return 0d;
        }
    }

    public void CalculatePauseDuration()
    {
        // Relies on OnApplicationPaused having run first: the clock becomes the paused server time
        // plus the uptime elapsed since then.
        TimeElapsedDuringPause = ConManAndroidHelper.GetUptimeMilliseconds() - mPauseTimestamp;
        var dateTimeTimeElapsedWhenPaused = mPauseDateTime.AddMilliseconds(TimeElapsedDuringPause);
        mServerTime.CurrentTime = dateTimeTimeElapsedWhenPaused;
    }

    private void OnApplicationPaused()
    {
        mPauseDateTime = ServerTime;
        mPauseTimestamp = ConManAndroidHelper.GetUptimeMilliseconds();
    }

    private void OnSaveStateLoaded(GenericSaveState aSaveState)
    {
        TotalPlayTime = aSaveState.TotalPlayTime;
        SessionPlayTime = 0;

        mUpdatePlayTimeCoroutine = StartCoroutine(UpdatePlayTime());
    }

    private void OnSaveStateSaving(GenericSaveState aSaveState)
    {
        // StartTimestamp is written only on the first save, while it is still zero.
        if (aSaveState.StartTimestamp == 0d)
            aSaveState.StartTimestamp = ServerTimestamp;

        aSaveState.LastSaveTimestamp = ServerTimestamp;
        aSaveState.TotalPlayTime = TotalPlayTime;
    }

    private IEnumerator UpdatePlayTime()
    {
        while (true)
        {
            // Waits one frame before each step, so the counters gain Time.deltaTime once per
            // frame.
            yield return null;

            var time = Time.deltaTime;
            TotalPlayTime += time;
            SessionPlayTime += time;
        }
    }

    private void StopUpdatingPlayTime()
    {
        if (mUpdatePlayTimeCoroutine == null)
            return;

        StopCoroutine(mUpdatePlayTimeCoroutine);
        mUpdatePlayTimeCoroutine = null;
    }
    
    /// <summary>
    /// Negative ids are ignored, and an existing context is kept unchanged. Each context object is
    /// parented to this module.
    /// </summary>
    public void CreateTimeContext(int aUniqueId, float aTimeScale = 1, bool aIsUnscaled = false)
    {
        if (aUniqueId < 0)
            return;
        
        if (mTimeContextMap[aUniqueId] != null)
        {
            return;
        }

        var timeContextGameObject = GameObjectUtil.CreateStatic("TimeContext" + aUniqueId);
        timeContextGameObject.transform.SetParent(transform, false);

        var timeContext = timeContextGameObject.AddComponent<TimeContext>();
        timeContext.TimeScale = aTimeScale;
        timeContext.IsUnscaled = aIsUnscaled;
        mTimeContextMap[aUniqueId] = timeContext;
    }

    public void CreateTimeContext(ETimeContext aUniqueId, float aTimeScale = 1, bool aIsUnscaled = false)
    {
        CreateTimeContext((int) aUniqueId, aTimeScale, aIsUnscaled);
    }

    public TimeContext GetTimeContext(int aUniqueId)
    {
        return mTimeContextMap[aUniqueId];
    }

    public TimeContext GetTimeContext(ETimeContext aUniqueId)
    {
        return GetTimeContext((int) aUniqueId);
    }

    public SuspendForSeconds SuspendForSeconds(ETimeContext aTimeContext, float aDuration)
    {
        var suspendContext = GetTimeContext(aTimeContext);
        // Falls back to this module's scaled delta when no context has that id.
        return suspendContext != null ? new SuspendForSeconds(suspendContext, aDuration) : new SuspendForSeconds(this, aDuration);
    }
    
    public void RegisterDelayedCallback(Action aCallback, float aDelay, ETimeContext aTimeContext, object aOwner)
    {
        var delayedCallback = new DelayedCallback(aCallback, aDelay, GetTimeContext(aTimeContext), aOwner);
        mDelayedCallbackList.Add(delayedCallback);
    }

    public void CancelAllDelayedCallback(object aOwner)
    {
        // Owners are compared by reference.
        mDelayedCallbackList.RemoveAll(callback => callback.Owner == aOwner);
    }

    private class DelayedCallback
    {
        public readonly Action Callback;
        public float Delay;
        public readonly TimeContext TimeContext;
        public readonly object Owner;
        
        public DelayedCallback(Action aCallback, float aDelay, TimeContext aTimeContext, object aOwner)
        {
            Callback = aCallback;
            Delay = aDelay;
            TimeContext = aTimeContext;
            Owner = aOwner;
        }
    }
}
