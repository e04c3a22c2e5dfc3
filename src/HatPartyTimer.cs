/*
 * Counts down while a UI text shows the time left. The text is written once when the timer starts
 * and again on each Updated event, until the timer is stopped or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class HatPartyTimer : SimpleTimer
{
    public Text TimerText;

    protected override void Awake()
    {
        base.Awake();
        // This runs after base.Awake, so the convention time context set here is the one that
        // stays.
        TimeContext = ETimeContext.Convention;
    }

    public override void StartTimer()
    {
        base.StartTimer();

        TimerText.text = TimeFormatUtil.FormatTimeFromValue(TimeLeft);

        // The subscription is added after the first write, so the text is not blank before the
        // first update.
        this.Updated += OnUpdated;
    }

    public override void StopTimer()
    {
        this.Updated -= OnUpdated;

        base.StopTimer();
    }

    private void OnUpdated()
    {
        TimerText.text = TimeFormatUtil.FormatTimeFromValue(TimeLeft);
    }

    protected override void OnDestroy()
    {
        // This also covers a timer destroyed without StopTimer. Removing a handler that is not
        // attached does nothing.
        Updated -= OnUpdated;

        base.OnDestroy();
    }
}
