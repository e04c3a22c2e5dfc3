using System;
using System.Collections.Generic;
using System.Linq;
using Allalor.ConMan.Superfans;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>Combats in the running game: from the alien invasion's popup or CombatModule.CreateCombat, to the outcome back in the convention.</summary>
public class CombatRunTests : IDisposable
{
    public void Dispose() { Input.ResetState(); GameRun.Stop(); }

    /// <summary>Unlocks superfans with one token each (what a con bag gives a player; set up through the superfan module).</summary>
    private static void Unlock(params int[] aIds)
    {
        foreach (int id in aIds) SuperfanModule.Instance.AddToken((ESuperfan)id, 1);
        GameRun.Until(() => false, 5);
    }

    /// <summary>
    /// The alien invasion (game event 1, started through the game event module) with its aliens in the
    /// convention; the player taps the invasion's alert, which opens the combat assignment popup.
    /// </summary>
    private static SuperfanCombatAssignmentPopupView OpenAssignmentPopup(out EnemyGroup aGroup)
    {
        var invasion = (GameEvent1)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent1);
        Assert.NotNull(invasion);
        ConventionNotificationAlert alert = null;
        Assert.True(GameRun.Until(() => (alert = UnityEngine.Object.FindObjectsOfType<ConventionNotificationAlert>()
            .FirstOrDefault(a => invasion.EnemyGroup.Notification != null && a.Info == invasion.EnemyGroup.Notification)) != null, 300));
        aGroup = invasion.EnemyGroup;
        alert.m_NotificationButton.onClick.Invoke();
        SuperfanCombatAssignmentPopupView view = null;
        Assert.True(GameRun.Until(() => (view = UnityEngine.Object.FindObjectOfType<SuperfanCombatAssignmentPopupView>()) != null
            && UnityEngine.Object.FindObjectsOfType<SuperfanSelectionEntry>().Length > 0, 100));
        return view;
    }

    /// <summary>Runs frames until the combat's loop runs (its CombatReady).</summary>
    private static Combat WaitForCombat()
    {
        Combat combat = CombatModule.Instance.CurrentCombat;
        bool ready = false;
        combat.CombatReady += () => ready = true;
        Assert.True(GameRun.Until(() => ready, 600));
        return combat;
    }

    [Fact]
    public void AssignmentPopupLaunchesTheCombatOfTheAssignedSuperfansAgainstTheAlienGroup()
    {
        GameRun.StartConvention();
        Unlock(101, 102, 103);
        SuperfanCombatAssignmentPopupView view = OpenAssignmentPopup(out EnemyGroup group);
        Assert.False(view.StartFightButton.interactable);

        // The player taps two superfans of the list: each takes the next free slot.
        SuperfanSelectionEntry[] entries = UnityEngine.Object.FindObjectsOfType<SuperfanSelectionEntry>();
        entries.First(e => e.Superfan.Id == (ESuperfan)103).OnPointerClick(null);
        entries.First(e => e.Superfan.Id == (ESuperfan)101).OnPointerClick(null);
        Assert.True(view.StartFightButton.interactable);
        view.StartFightButton.onClick.Invoke();

        Assert.True(CombatModule.Instance.IsInCombat);
        Combat combat = WaitForCombat();
        Assert.Equal(new[] { (ESuperfan)103, (ESuperfan)101 }, combat.PlayerTeam.MemberList.Select(m => ((PlayerCombatActor)m).SuperfanId));
        Assert.Equal(group.MemberList.Select(m => m.GetComponent<EnemyController>().ReferenceIdentifier), combat.EnemyTeam.MemberList.Select(m => ((EnemyCombatActor)m).EnemyId));
        Assert.All(group.MemberList, m => Assert.True(m.GetComponent<EnemyController>().IsEngagedInCombat));
        Assert.NotNull(HUDManager.Instance.GetHudScreen(EScreen.HudCombat));
        Assert.Equal(combat.PlayerTeam.MemberList.Count + combat.EnemyTeam.MemberList.Count, UnityEngine.Object.FindObjectsOfType<CombatActorOverlay>().Length);
        Assert.Equal(100, combat.PlayerTeam.MemberList[0].CurrentHealth);
    }
}
