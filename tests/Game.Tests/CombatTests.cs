/*
 * Checks that CDCore turns touches into TOUCH_START, TOUCH_UPDATE and TOUCH_END reports only
 * between TOUCH_DISPATCH_START and TOUCH_DISPATCH_END, and only while input is not blocked. It
 * also checks that combat orbs measure their time against combat time. Each touch is set through
 * Input.SetTouches and delivered by one EngineLoop.Step. A camera ten units above the origin,
 * looking straight down, maps the screen centre onto the origin.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>Combat input (touches dispatched by CDCore) and combat orbs.</summary>
public class CombatTests
{
    /// <summary>
    /// Keeps every dispatch id in order, plus the ground point of the latest touch, read from the
    /// InputTouchItem in the first parameter.
    /// </summary>
    private class ReportRecorder : ICDReportListener
    {
        public readonly List<CDDispatchId> Ids = new List<CDDispatchId>();
        public Vector3 LastPoint;

        public void OnReport(CDDispatch aDispatch)
        {
            Ids.Add(aDispatch.m_DispatchID);
            LastPoint = ((InputTouchItem) aDispatch.m_Params[0]).LastGroundPoint;
        }
    }

    private static void Touch(Vector2 aPosition, TouchPhase aPhase)
    {
        Input.SetTouches(new Touch { position = aPosition, phase = aPhase });
        EngineLoop.Step();
    }

    [Fact]
    public void TouchesReachListenersAsGroundPointsWhileDispatchingAndNotBlocked()
    {
        EngineLoop.Reset();
        Input.ResetState();
        var cameraObject = new GameObject("CombatFloorCamera");
        cameraObject.transform.position = new Vector3(0f, 10f, 0f);
        cameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        Camera camera = cameraObject.AddComponent<Camera>();
        var recorder = new ReportRecorder();
        CDCore.Instance.Register(recorder);
        var center = new Vector2(Screen.width / 2f, Screen.height / 2f);

        // Before TOUCH_DISPATCH_START, a touch produces no report.
        Touch(center, TouchPhase.Began);
        Assert.Empty(recorder.Ids);

        // The camera sent with the start command is the one touches are projected through.
        CDCore.Instance.BroadcastCommand(CDDispatchId.TOUCH_DISPATCH_START, camera);
        Touch(center, TouchPhase.Began);
        Touch(center, TouchPhase.Moved);
        Assert.Equal(new[] { CDDispatchId.TOUCH_START, CDDispatchId.TOUCH_UPDATE }, recorder.Ids);
        // The straight-down ray from the screen centre must land within 0.01 of the origin.
        Assert.True(Vector3.Distance(recorder.LastPoint, Vector3.zero) < 0.01f);

        // Blocking ends the touch under way; nothing is reported until unblocked.
        CDCore.Instance.BroadcastCommand(CDDispatchId.INPUT_BLOCK, true);
        Touch(center, TouchPhase.Moved);
        Assert.Equal(CDDispatchId.TOUCH_END, recorder.Ids[2]);
        Assert.Equal(3, recorder.Ids.Count);

        CDCore.Instance.BroadcastCommand(CDDispatchId.INPUT_BLOCK, false);
        // After unblocking, a Moved touch is reported as TOUCH_START, because the block already
        // ended the earlier touch.
        Touch(center, TouchPhase.Moved);
        Touch(center, TouchPhase.Ended);
        Assert.Equal(new[] { CDDispatchId.TOUCH_START, CDDispatchId.TOUCH_END }, recorder.Ids.GetRange(3, 2));

        CDCore.Instance.BroadcastCommand(CDDispatchId.TOUCH_DISPATCH_END);
        CDCore.Instance.Unregister(recorder);
        // After TOUCH_DISPATCH_END and unregistering, the count stays at 5.
        Touch(center, TouchPhase.Began);
        Assert.Equal(5, recorder.Ids.Count);
        Input.ResetState();
    }

    [Fact]
    public void OrbsAreCollectedOnceAndMissedAfterTheirDurationOfCombatTime()
    {
        EngineLoop.Reset();
        var collected = new List<AbstractCombatOrb>();
        AbstractCombatOrb orb = new GameObject("Orb").AddComponent<PowerMeterCombatOrb>();
        orb.SetCollectionCallback(collected.Add);
        orb.MaximumDuration = 1f;
        orb.Reset();

        // Stopped combat time keeps the orb on the board.
        MonoSingleton<CombatTimeOperator>.Instance.TimeScale = 0;
        // Sixty frames at time scale 0 add no elapsed duration.
        for (int i = 0; i < 60; ++i) { EngineLoop.Step(); orb.UpdateElapsedDuration(); }
        Assert.False(orb.IsCollectionMissed);

        MonoSingleton<CombatTimeOperator>.Instance.TimeScale = 1;
        // Thirty-one frames at time scale 1 are enough to pass the one-second duration, so the orb
        // is missed and a later tap collects nothing.
        for (int i = 0; i < 31; ++i) { EngineLoop.Step(); orb.UpdateElapsedDuration(); }
        Assert.True(orb.IsCollectionMissed);
        orb.OnPointerDown(null);
        Assert.Empty(collected);

        // A pooled orb shown again is collected by the first tap only.
        orb.Reset();
        orb.OnPointerDown(null);
        orb.OnPointerDown(null);
        Assert.Equal(new[] { orb }, collected);
        // Once collected, the orb is not marked missed, even after its duration runs out.
        for (int i = 0; i < 60; ++i) { EngineLoop.Step(); orb.UpdateElapsedDuration(); }
        Assert.True(orb.IsCollected);
        Assert.False(orb.IsCollectionMissed);
    }
}
