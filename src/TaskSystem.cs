/*
 * Runs a staff task on a SimpleTimer. ExecuteTask stores the completion and rush callbacks and
 * restarts the timer with a buff-adjusted duration. The timer's TimeOut invokes the completion
 * callback, while RushTask logs an analytics event, stops the timer and invokes the rush callback.
 * Assigning SimpleTimer wires the timer and the application pause and resume events, so it must
 * happen before ExecuteTask, RushTask or a resume.
 */
using UnityEngine;
using com.garrarel.conman.inventory.staff.task;
using DG.Tweening;

public class TaskSystem : MonoBehaviour
{
    //============================================================================
    // PROPERTIES
    //============================================================================
    private SimpleTimer m_SimpleTimer;
    public SimpleTimer SimpleTimer
    {
        get { return m_SimpleTimer; }
        set
        {
            m_SimpleTimer = value;
            // The timer's Destroyed event unhooks this component, so the handlers are removed when
            // either object goes away first.
            m_SimpleTimer.Destroyed += UnhookLifeTimer;
            HookLifeTimer();

            BelmeZa.MonoSingleton<ApplicationManager>.Instance.ApplicationPaused += OnApplicationPaused;
            BelmeZa.MonoSingleton<ApplicationManager>.Instance.ApplicationResumed += OnApplicationResumed;
        }
    }

    public StaffTask AssignedTask { get; set; }
    public StaffTaskData AssignedTaskData { get; set; }

    public GameObject SimpleTimerContainer;

    //============================================================================
    // VARIABLES
    //============================================================================
    private System.Action    mCallback;
    private System.Action    mRushedCallback;
    private double mPauseTimeStamp;

    //============================================================================
    // MONOBEHAVIOUR METHODS
    //============================================================================
    private void OnDestroy()
    {
        // The manager instance is only accessed if it already exists, so no instance is requested
        // while the component is being destroyed.
        if (BelmeZa.MonoSingleton<ApplicationManager>.IsInstantiated == true)
        {
            ApplicationManager applicationManager = BelmeZa.MonoSingleton<ApplicationManager>.Instance;
            applicationManager.ApplicationPaused -= OnApplicationPaused;
            applicationManager.ApplicationResumed -= OnApplicationResumed;
        }
        UnhookLifeTimer();
    }

    //============================================================================
    // PUBLIC METHODS
    //============================================================================
    private void HookLifeTimer()
    {
        SimpleTimer.TimeOut += OnTimeOut;
        SimpleTimer.Provider = GetTimerProgress;
    }

    public void UnhookLifeTimer()
    {
        if( SimpleTimer == null )
            return;

        SimpleTimer.Destroyed -= UnhookLifeTimer;
        SimpleTimer.TimeOut -= OnTimeOut;
        SimpleTimer.Provider = null;
    }

    private void OnTimeOut()
    {
        if(mCallback != null)
            mCallback();
    }

    public void AssignNewTask(StaffTask task)
    {
        AssignedTask = task;
    }

    public void RushTask(int aCost)
    {
        TrackRushedTask(AssignedTask, aCost);
        SimpleTimer.StopTimer();
        if(mRushedCallback != null)
            mRushedCallback();
    }

    public void ExecuteTask(int taskTime, System.Action callback = null, System.Action rushedCallback = null)
    {
        mCallback = callback;
        // Without a separate rush callback, rushing runs the same callback as a normal timeout.
        mRushedCallback = rushedCallback == null ? callback : rushedCallback;

        bool staffSpeedBuffIsActive = BelmeZa.MonoSingleton<BuffModule>.Instance.IsBuffActive(EBuff.StaffWorkSpeed);
        float multiplier = staffSpeedBuffIsActive ? (BelmeZa.MonoSingleton<BuffModule>.Instance.GetBuff<MultiplierBuff>(EBuff.StaffWorkSpeed)).Multiplier : 1;

        // The duration is the task time multiplied by the buff's multiplier; for example, 60 with
        // a multiplier of 0.5 becomes 30, and with no active buff the multiplier is 1.
        SimpleTimer.InitialTime = taskTime * multiplier;
        SimpleTimer.ResetTimer();
    }

    private void OnApplicationPaused()
    {
        // Records when the application was paused so that the resume handler can deduct the time
        // spent away.
        mPauseTimeStamp = BelmeZa.MonoSingleton<TimeModule>.Instance.ServerTimestamp;
    }

    private void OnApplicationResumed()
    {
        // The timestamp difference is divided by 1000 before it is subtracted; for example,
        // timestamps 5000 apart remove 5 from TimeLeft.
        float difference = (float)(BelmeZa.MonoSingleton<TimeModule>.Instance.ServerTimestamp - mPauseTimeStamp) / 1000f;

        SimpleTimer.TimeLeft -= difference;
    }

    private float GetTimerProgress()
    {
        // Progress is the fraction of time remaining, so 30 left of 60 gives 0.5.
        float progress = SimpleTimer.TimeLeft / SimpleTimer.InitialTime;

        SimpleTimer.TimeLeft--;

        return progress;
    }

    public string GetAssignedTaskName()
    {
        // Returns an empty string when no task is assigned, instead of looking up a localization
        // id.
        return AssignedTask == null ? string.Empty : BelmeZa.MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(AssignedTask.nameLocalizationId);
    }

    //============================================================================
    // PRIVATE METHODS
    //============================================================================
    private static void TrackRushedTask(StaffTask aStaffTask, int aSpeedUpCost)
    {
        RushStaffTaskAnalyticEvent analyticEvent = new RushStaffTaskAnalyticEvent
        {
            StaffTaskName = aStaffTask.Name,
            StaffTaskReferenceIdentifier = aStaffTask.referenceId,
            SpeedUpCost = aSpeedUpCost
        };

        BelmeZa.MonoSingleton<AnalyticsManager>.Instance.LogEvent(analyticEvent);
    }
}
