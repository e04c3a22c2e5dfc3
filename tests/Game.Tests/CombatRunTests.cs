using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;

public class CombatRunTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    [Fact]
    public void Explore()
    {
        GameRun.StartConvention();
        Console.WriteLine("EXPLORE superfans " + SuperfanModule.Instance.SuperfanList.Count);
        SuperfanModule.Instance.AddToken((ESuperfan)101, 1);
        GameRun.Until(() => false, 10);
        Console.WriteLine("EXPLORE unlocked " + SuperfanModule.Instance.GetUnlockedSuperfanList().Count);
        var ev = GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent1, false, true);
        Console.WriteLine("EXPLORE event " + ev);
        GameRun.Until(() => false, 200);
        var group = ((GameEvent1)ev).EnemyGroup;
        Console.WriteLine("EXPLORE members " + group.MemberList.Count);
        group.MemberList[0].GetComponent<EnemyController>().OnTouchUp(new allalor.conman.input.TouchInfo(0));
        GameRun.Until(() => false, 30);
        var view = UnityEngine.Object.FindObjectOfType<SuperfanCombatAssignmentPopupView>();
        Console.WriteLine("EXPLORE popup " + view);
        var entry = UnityEngine.Object.FindObjectOfType<Allalor.ConMan.Superfans.SuperfanSelectionEntry>();
        Console.WriteLine("EXPLORE entry " + entry);
        entry.OnPointerClick(null);
        Console.WriteLine("EXPLORE fight " + view.StartFightButton.interactable);
        view.StartFightButton.onClick.Invoke();
        GameRun.Until(() => false, 5);
        var tr = UnityEngine.Object.FindObjectOfType<CombatTransition>();
        var clip = tr.AnimationRendererContainer.GetComponent<RuntimeMovieClip>();
        Console.WriteLine("EXPLORE tr " + tr + " active " + tr.gameObject.activeInHierarchy + " clip " + clip + " created " + clip.isCreated + " lib " + (clip.library != null) + " anim " + clip.animDataId);
        for (int i = 0; i < 40; i++) { GameRun.Until(() => false, 30); var c = CombatModule.Instance.CurrentCombat; Console.WriteLine("EXPLORE frame " + i*30 + " incombat " + CombatModule.Instance.IsInCombat + " " + (c == null || c.PlayerTeam == null ? "" : string.Join(" | ", c.PlayerTeam.MemberList.Concat(c.EnemyTeam.MemberList).Select(m => m.name + " " + m.CurrentFlowStage + " hp " + m.CurrentHealth + " spd " + m.NormalizedSpeed)))); }
    }
}
