using System;
using System.Linq;
using BelmeZa;
using GameEnums;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

public class ZProbe : IDisposable
{
    private readonly ITestOutputHelper m_Out;
    public ZProbe(ITestOutputHelper aOut) { m_Out = aOut; }
    public void Dispose() { GameRun.Stop(); }

    private static bool TapAlertOn(GameObject aTarget)
    {
        var alert = ConventionNotificationManager.Instance.ActiveNotifications.FirstOrDefault(a => a.Info.NotificationTarget == aTarget);
        if (alert == null) return false;
        alert.m_NotificationButton.onClick.Invoke();
        return true;
    }
    private static void TapDialog()
    {
        while (DialogModule.Instance.IsDialogActive) { Object.FindObjectOfType<DialogView>().OnPointerClick(new PointerEventData(null)); GameRun.Until(() => false, 2); }
    }

    [Fact]
    public void Karen()
    {
        GameRun.StartConvention();
        GameRun.Until(() => CrowdComponent.Instance.Attendees.Count > 3, 900);
        var karen = CrowdComponent.Instance.Karen;
        var ev = GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent3, false, true);
        bool done = false; ev.Completed += e => done = true;
        float hype = ConventionModule.Instance.Hype;
        GameRun.Until(() => karen.StateMachine.Graph.CurrentState is allalor.conman.ai.KarenGiveTipState, 30);
        var rs = karen.GetComponent<RewardSystem>();
        GameRun.Until(() => rs.ActiveNotificationBubble != null, 60);
        m_Out.WriteLine("state " + karen.StateMachine.Graph.CurrentState + " bubble " + rs.ActiveNotificationBubble + " cd " + rs.ActiveNotificationBubble?.m_ClickDetector);
        rs.ActiveNotificationBubble.m_ClickDetector.OnTouchUp(new allalor.conman.input.TouchInfo(0));
        GameRun.Until(() => false, 5);
        m_Out.WriteLine("dialog " + DialogModule.Instance.IsDialogActive + " done " + done + " hype " + hype + "->" + ConventionModule.Instance.Hype);
        TapDialog();
        GameRun.Until(() => false, 5);
        m_Out.WriteLine("state " + karen.StateMachine.Graph.CurrentState + " done " + done);
    }

    [Fact]
    public void Marco()
    {
        GameRun.StartConvention();
        var ev = (GameEvent4)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent4, false, true);
        bool done = false; ev.Completed += e => done = true;
        GameRun.Until(() => Object.FindObjectOfType<MarcoPoloSearcher>() != null, 3000);
        var marco = Object.FindObjectOfType<MarcoPoloSearcher>(); var polo = Object.FindObjectOfType<MarcoPoloTarget>();
        m_Out.WriteLine("t=" + Time.time + " marco " + marco + " polo " + polo);
        GameRun.Until(() => false, 5);
        m_Out.WriteLine("tap " + TapAlertOn(marco.gameObject) + " dialog " + DialogModule.Instance.IsDialogActive);
        TapDialog();
        polo.Controller.ClickDetector.OnTouchUp(new allalor.conman.input.TouchInfo(0));
        m_Out.WriteLine("done " + done);
        GameRun.Until(() => marco == null && polo == null, 600);
        m_Out.WriteLine("gone " + (marco == null) + (polo == null));
    }

    [Fact]
    public void Trouble()
    {
        GameRun.StartConvention();
        GameRun.Until(() => CrowdComponent.Instance.Attendees.Count > 5, 900);
        var ev = (GameEvent2)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent2, false, true);
        bool done = false; ev.Completed += e => done = true;
        for (int i = 0; i < 20; i++)
        {
            GameRun.Until(() => false, 60);
            var tm = ev.TroubleMaker;
            m_Out.WriteLine("t=" + Time.time + " tm " + (tm ? tm.StateMachine.Graph?.CurrentState?.GetType().Name + " target " + tm.AttendantToDisturb : "-") + " disturbed " + CrowdComponent.Instance.Attendees.Count(a => a.StateSystem.HasStatus(EStatus.Disturbed) || a.StateMachine.Graph?.CurrentState is allalor.conman.ai.AttendantDisturbedState) + " done " + done);
        }
    }

    [Fact]
    public void Fairy()
    {
        GameRun.StartConvention();
        var f = CrowdComponent.Instance.FairyGuy;
        for (int i = 0; i < 10; i++)
        {
            GameRun.Until(() => false, 60);
            m_Out.WriteLine("t=" + Time.time + " fairy " + (f ? f.transform.position + " " + f.StateMachine.Graph?.CurrentState?.GetType().Name : "-"));
        }
    }

    [Fact]
    public void Vip()
    {
        GameRun.StartConvention();
        GameRun.Until(() => CrowdComponent.Instance.Attendees.Count > 3, 900);
        var ev = (GameEvent7)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent7, false, true);
        m_Out.WriteLine("ev " + ev + " dialog " + DialogModule.Instance.IsDialogActive);
        bool done = false; if (ev != null) ev.Completed += e => done = true;
        for (int i = 0; i < 20; i++)
        {
            GameRun.Until(() => false, 60);
            var c = CrowdComponent.Instance;
            var v = ev?.SurpriseVip;
            m_Out.WriteLine("t=" + Time.time + " vip " + (v ? v.transform.position + " pulsing " + v.Pulsator.IsPulsing : "-") + " pics " + c.Attendees.Count(a => a.StateSystem.HasStatus(EStatus.TakenPictureOfSurpriseVip)) + " seeing " + c.Attendees.Count(a => a.StateMachine.Graph?.CurrentState is allalor.conman.ai.AttendantSeeSurpriseVipState) + " done " + done + " paused " + ConventionModule.Instance.IsConventionPaused);
        }
    }
}
