using System;
using System.Collections.Generic;
using System.Linq;
using allalor.conman.ai;
using BelmeZa;
using Xunit;

/// <summary>A superfan on the running convention's floor (GameRun.StartConvention).</summary>
public class SuperfanWorldTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>
    /// A saved level-5 game with superfan 1 unlocked and one picture short of its collection: the
    /// superfan walks the floor, attendants of its theme come to take its picture, and with the
    /// collection full it stops taking visitors and offers its reward (the bubble to collect).
    /// </summary>
    [Fact]
    public void AnUnlockedSuperfanWandersCollectsPicturesUntilFullThenOffersItsReward()
    {
        AttendantTests.RestartWithSave(aState =>
        {
            aState.UserLevel = 5;
            aState.SuperfanList = new List<SuperfanData> { new SuperfanData { ReferenceIdentifier = 1, IsUnlocked = true, Pictures = 4, Health = 100, Timestamp = TimeModule.Instance.ServerTime.ToBinary() } };
        });
        SuperfanController lSuperfan = Assert.Single(CrowdComponent.Instance.SuperfanControllerList);
        Assert.True(GameRun.Until(() => lSuperfan.StateMachine.Graph?.CurrentState is VirtualWanderState, 60));
        Assert.Equal(4, lSuperfan.PictureCollector.Picture);

        Assert.True(GameRun.Until(() => lSuperfan.StateMachine.Graph.CurrentState is SuperfanPictureState, 3000));
        Assert.True(GameRun.Until(() => lSuperfan.StateMachine.Graph.CurrentState is SuperfanRewardState, 300));
        Assert.True(lSuperfan.PictureCollector.MaxPictureIsReached);
        Assert.False(lSuperfan.VisitorsSystem.enabled);
        Assert.True(GameRun.Until(() => lSuperfan.RewardSystem.IsWaitingRewardCollection, 10));

        // The player taps the reward bubble: its loot lands as doobers and the pictures are used up.
        FloorTests.Tap(lSuperfan.RewardSystem.ActiveNotificationBubble.transform.position);
        Assert.False(lSuperfan.RewardSystem.IsWaitingRewardCollection);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Doober>());
        Assert.Equal(0, lSuperfan.PictureCollector.Picture);
    }
}
