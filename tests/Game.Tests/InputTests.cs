/*
 * Tests the input manager singleton by feeding scripted touches and keys into the fake Input
 * between frame steps and recording, in order, the events it raises. A second test checks that
 * blocks on selection orders are counted per call. An order therefore stays blocked until it has
 * been unblocked as many times as it was blocked.
 */
using System.Collections.Generic;
using allalor.conman.input;
using UnityEngine;
using Xunit;

/// <summary>The game's input manager (003): back button, the touch events of a press, and the blocked selection orders.</summary>
public class InputTests
{
    [Fact]
    public void PressRaisesDownHeldMoveUpAndBackButtonIsTold()
    {
        EngineLoop.Reset();
        // Input state is shared, so it is cleared here before the scripted touches and again in
        // the finally block after them.
        Input.ResetState();
        InputManager input = InputManager.Instance;
        var events = new List<string>();
        input.BackButtonPressed += () => events.Add("back");
        input.OnDown += t => events.Add("down");
        input.OnHeld += t => events.Add("held");
        input.OnMove += t => events.Add("move " + t.m_ScreenPosDelta.x);
        input.OnUp += t => events.Add("up " + t.m_IsClick);
        try
        {
            Input.SetTouches(new Touch { position = new Vector2(10, 10), phase = TouchPhase.Began });
            EngineLoop.Step();
            Assert.True(input.IsTouchingScreen());
            // Moving from x 10 to x 70 gives the move event a delta of 60.
            Input.SetTouches(new Touch { position = new Vector2(70, 10), phase = TouchPhase.Moved });
            EngineLoop.Step();
            Input.SetTouches(new Touch { position = new Vector2(70, 10), phase = TouchPhase.Ended });
            EngineLoop.Step();
            // An empty touch list ends the press; Escape is then reported through
            // BackButtonPressed.
            Input.SetTouches();
            Input.SetKey(KeyCode.Escape, true);
            EngineLoop.Step();

            // A release 60 units from the start is a drag, not a click.
            Assert.Equal(new[] { "down", "move 60", "held", "up False", "back" }, events);
        }
        finally
        {
            Input.ResetState();
        }
    }

    [Fact]
    public void OrderStaysBlockedUntilEveryBlockerUnblocksIt()
    {
        EngineLoop.Reset();
        InputManager input = InputManager.Instance;
        var booths = new List<EInputSelectionOrder> { EInputSelectionOrder.Booth };
        // Booth is blocked twice, once alone and once together with Doober, so Booth needs two
        // unblocks while Doober keeps its single block.
        input.BlockClickDetectionOrders(booths);
        input.BlockClickDetectionOrders(new List<EInputSelectionOrder> { EInputSelectionOrder.Booth, EInputSelectionOrder.Doober });

        // The first unblock removes only one of Booth's two blocks.
        input.UnblockClickDetectionOrders(booths);
        Assert.True(input.IsOrderBlocked(EInputSelectionOrder.Booth));
        input.UnblockClickDetectionOrders(booths);
        Assert.False(input.IsOrderBlocked(EInputSelectionOrder.Booth));
        Assert.True(input.IsOrderBlocked(EInputSelectionOrder.Doober));
    }
}
