using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZProbe : IDisposable
{
    private readonly ITestOutputHelper m_Out;
    public ZProbe(ITestOutputHelper aOut) { m_Out = aOut; }
    public void Dispose() { GameRun.Stop(); }

    [Theory]
    [InlineData(EGameEvent.GameEvent2)]
    [InlineData(EGameEvent.GameEvent3)]
    [InlineData(EGameEvent.GameEvent4)]
    [InlineData(EGameEvent.GameEvent5)]
    [InlineData(EGameEvent.GameEvent7)]
    [InlineData(EGameEvent.GameEvent10)]
    [InlineData(EGameEvent.GameEvent14)]
    public void Launch(EGameEvent aEvent)
    {
        GameRun.StartConvention();
        GameRun.Until(() => CrowdComponent.Instance.Attendees.Count > 3, 900);
        var ev = GameEventModule.Instance.LaunchGameEvent(aEvent, false, true);
        m_Out.WriteLine("launched " + aEvent + " -> " + ev + " difficulty " + GameEventModule.Instance.CurrentDifficulty + "/" + GameEventModule.Instance.DifficultyLimit);
        for (int i = 0; i < 10; i++)
        {
            GameRun.Until(() => false, 90);
            var c = CrowdComponent.Instance;
            m_Out.WriteLine("t=" + Time.time + " events " + string.Join(",", GameEventModule.Instance.GetGameEventList<AbstractGameEvent>().Select(e => e.GetType().Name)) + " tm " + c.TroubleMakerList.Count + " sick " + c.SickGuyList.Count + " karen " + (c.Karen ? c.Karen.StateMachine?.Graph?.CurrentState?.GetType().Name : "-") + " jerry " + (c.Jerry ? c.Jerry.transform.position.ToString() : "-") + " marco " + UnityEngine.Object.FindObjectsOfType<MarcoPoloController>().Length);
        }
    }
}
