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
        Assert.True(GameRun.Until(() => invasion.EnemyGroup != null && invasion.EnemyGroup.Notification != null, 300));
        aGroup = invasion.EnemyGroup;
        return TapAlert(aGroup);
    }

    /// <summary>The player taps the alert of the alien group, which opens the combat assignment popup.</summary>
    private static SuperfanCombatAssignmentPopupView TapAlert(EnemyGroup aGroup)
    {
        ConventionNotificationAlert alert = null;
        Assert.True(GameRun.Until(() => (alert = UnityEngine.Object.FindObjectsOfType<ConventionNotificationAlert>().FirstOrDefault(a => a.Info == aGroup.Notification)) != null, 30));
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

    private static PlayerCombatActorData Fan(int aId, float aSpeed, int aRank = 0, int aHealth = 100, int aStrength = 10)
    {
        return new PlayerCombatActorData { SuperfanId = (ESuperfan)aId, Rank = aRank, Health = aHealth, MaximumHealth = aHealth, Speed = aSpeed, Strength = aStrength, BlockMitigation = 0.5f, DefenseWindow = 1 };
    }

    private static EnemyCombatActorData Alien(EEnemy aId, float aSpeed, int aHealth = 60, int aStrength = 6)
    {
        return new EnemyCombatActorData { EnemyId = aId, Health = aHealth, MaximumHealth = aHealth, Speed = aSpeed, Strength = aStrength };
    }

    /// <summary>A combat of those teams, created by CombatModule.CreateCombat (a scripted combat), run until its loop runs.</summary>
    private static Combat Fight(PlayerCombatActorData[] aFans, params EnemyCombatActorData[] aAliens)
    {
        var data = ScriptableObject.CreateInstance<CombatDataScriptable>();
        data.CombatData = new CombatData { PlayerActorList = aFans.ToList(), EnemyActorList = aAliens.ToList() };
        Assert.True(CombatModule.Instance.CreateCombat(new CombatParameters { ScriptedCombatData = data }));
        return WaitForCombat();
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

    /// <summary>
    /// Each actor's speed bar fills in its speed (seconds) of combat time; the first filled acts first, and
    /// one that fills while another acts waits its turn. Stopped combat time (time scale 0) holds every bar.
    /// </summary>
    [Fact]
    public void SpeedBarsGiveTheTurnOrderInCombatTime()
    {
        GameRun.StartConvention();
        Combat combat = Fight(new[] { Fan(101, 2) }, Alien(EEnemy.Corpolian, 1), Alien(EEnemy.Capuli, 3));
        CombatTeamMember fan = combat.PlayerTeam.MemberList[0], fast = combat.EnemyTeam.MemberList[0], slow = combat.EnemyTeam.MemberList[1];

        CombatTeamMember[] members = { fan, fast, slow };
        float[] start = members.Select(m => m.NormalizedSpeed).ToArray();
        CombatTimeOperator.Instance.TimeScale = 0;
        GameRun.Until(() => false, 30);
        Assert.Equal(start, members.Select(m => m.NormalizedSpeed).ToArray());

        // Half a second of combat time (15 frames of 1/30 s) fills half of a second's bar.
        CombatTimeOperator.Instance.TimeScale = 1;
        GameRun.Until(() => false, 15);
        Assert.Equal(new[] { 0.25f, 0.5f, 0.5f / 3 }, members.Select((m, i) => m.NormalizedSpeed - start[i]).ToArray(), new FloatComparer());

        var order = new List<CombatTeamMember>();
        GameRun.Until(() =>
        {
            foreach (CombatTeamMember m in members)
                if (!m.IsCurrentFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar) && !order.Contains(m)) order.Add(m);
            return order.Count == 3;
        }, 120);
        Assert.Equal(new[] { fast, fan, slow }, order);
        // The superfan waits for the player's command; the slow alien waits while the fast one attacks.
        Assert.True(fan.IsCurrentFlowStage(ECombatTeamMemberFlowStage.WaitingForInput));
        Assert.True(fast.IsCurrentFlowStage(ECombatTeamMemberFlowStage.Attacking));
        Assert.True(slow.IsCurrentFlowStage(ECombatTeamMemberFlowStage.ReadyToAttack));
        Assert.True(GameRun.Until(() => slow.IsCurrentFlowStage(ECombatTeamMemberFlowStage.Attacking), 300));
        Assert.True(fast.IsCurrentFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar));
    }

    /// <summary>A touch of the combat's floor at that world point (seen through the view's floor camera), for a frame.</summary>
    private static void Touch(Vector3 aPoint, TouchPhase aPhase)
    {
        Input.SetTouches(new Touch { position = CombatView.Instance.CombatFloorCamera.WorldToScreenPoint(aPoint), phase = aPhase });
        GameRun.Until(() => false, 1);
        if (aPhase == TouchPhase.Ended) Input.SetTouches();
    }

    /// <summary>The player drags a finger from one actor (or the power meter) to another.</summary>
    private static void Drag(Component aFrom, Component aTo)
    {
        Touch(aFrom.transform.position, TouchPhase.Began);
        Touch(aTo.transform.position, TouchPhase.Moved);
        Touch(aTo.transform.position, TouchPhase.Ended);
    }

    /// <summary>
    /// The player drags a ready superfan onto an alien: its melee attack deals the superfan skill's damage
    /// (str * 2 of strength 10); the ranged alien's attack deals its skill's (str + 2 of strength 6).
    /// </summary>
    [Fact]
    public void MeleeAndRangedAttacksDealTheirFormulasDamage()
    {
        GameRun.StartConvention();
        Combat combat = Fight(new[] { Fan(101, 1) }, Alien(EEnemy.Capuli, 1.5f));
        CombatTeamMember fan = combat.PlayerTeam.MemberList[0], alien = combat.EnemyTeam.MemberList[0];
        Assert.True(alien.IsRanged);
        Assert.True(GameRun.Until(() => fan.IsEligibleForCommand, 60));

        Drag(fan, alien);
        Assert.True(fan.IsCurrentFlowStage(ECombatTeamMemberFlowStage.Attacking));
        Assert.IsType<MeleeAttackActionData>(fan.ActionList.Single());
        Assert.True(GameRun.Until(() => alien.CurrentHealth < 60, 120));
        Assert.Equal(40, alien.CurrentHealth);

        Assert.True(GameRun.Until(() => alien.IsCurrentFlowStage(ECombatTeamMemberFlowStage.Attacking), 300));
        Assert.IsType<RangedAttackActionData>(alien.ActionList.Single());
        Assert.True(GameRun.Until(() => fan.CurrentHealth < 100, 300));
        Assert.Equal(92, fan.CurrentHealth);
    }

    /// <summary>
    /// The power meter filled (set up through its operator; a player fills it with orbs), the player drags it
    /// onto a superfan, whose power ability then runs; with aWait, returns once the superfan is back filling its bar.
    /// </summary>
    private static void Empower(CombatTeamMember aFan, bool aWait = true)
    {
        CombatPowerMeterOperator.Instance.IncreaseValue(CombatPowerMeterOperator.Instance.MaximumValue);
        Drag(CombatView.Instance.CombatPowerMeter, aFan);
        Assert.IsAssignableFrom<PowerAbilityData>(aFan.ActionList.Single());
        Assert.True(!aWait || GameRun.Until(() => aFan.IsCurrentFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar), 600));
    }

    /// <summary>
    /// The shipped skills at rank 1 (their second entries), each given to a superfan by the power meter:
    /// damage (lead storm: 3 hits of str, strength 10 raised to 12 by the power), heal (protexus maximus:
    /// 40% of each superfan's maximum health), area (bomb blitz: str * 2 on every alien, in 3 missiles).
    /// The buff and the debuffs are in EffectsTickSkipATurnAndSpeedUp.
    /// </summary>
    [Fact]
    public void DamageHealAndAreaSkillsActAtTheSuperfansRank()
    {
        GameRun.StartConvention();
        PlayerCombatActorData[] fans = { Fan(101, 1, 1), Fan(102, 1, 1), Fan(106, 1, 1) };
        foreach (PlayerCombatActorData fan in fans) fan.Health = 50;
        Combat combat = Fight(fans, Alien(EEnemy.Corpolian, 1000, 300), Alien(EEnemy.Capuli, 1000, 300));
        List<CombatTeamMember> team = combat.PlayerTeam.MemberList, aliens = combat.EnemyTeam.MemberList;
        Assert.True(GameRun.Until(() => team.All(m => m.IsEligibleForCommand), 60));

        Empower(team[0]);
        Assert.Equal(600 - 36, aliens.Sum(m => m.CurrentHealth));
        CombatTeamMember hit = aliens.First(m => m.CurrentHealth < 300);

        Empower(team[1]);
        Assert.All(team, m => Assert.Equal(90, m.CurrentHealth));

        Empower(team[2]);
        Assert.Equal(300 - 36 - 24, hit.CurrentHealth);
        Assert.Equal(300 - 24, aliens.Single(m => m != hit).CurrentHealth);
    }

    /// <summary>
    /// The shipped buff and debuffs at rank 1, given by the power meter: mind choke paralyses the aliens for
    /// 6 s (their bars hold, so the alien due at 8 s skips its turn until the paralysis ends); venom cleave
    /// poisons them for 3 ticks of 20% of their maximum health, a second apart; thunder solo doubles the
    /// superfans' speed (+100%) for 8 s.
    /// </summary>
    [Fact]
    public void EffectsTickSkipATurnAndSpeedUp()
    {
        GameRun.StartConvention();
        Combat combat = Fight(new[] { Fan(103, 1, 1), Fan(104, 1, 1), Fan(105, 1, 1) }, Alien(EEnemy.Corpolian, 8, 300, 1), Alien(EEnemy.Capuli, 1000, 300, 1));
        List<CombatTeamMember> team = combat.PlayerTeam.MemberList;
        CombatTeamMember alien = combat.EnemyTeam.MemberList[0], other = combat.EnemyTeam.MemberList[1];
        Assert.True(GameRun.Until(() => team.All(m => m.IsEligibleForCommand), 60));

        Empower(team[2]);
        var alienSpeed = alien.GetComponent<CombatActorSpeedController>();
        Assert.Equal(0, alienSpeed.Multiplier);
        float held = alien.NormalizedSpeed;
        GameRun.Until(() => false, 150);
        Assert.Equal(held, alien.NormalizedSpeed);
        Assert.All(team, m => Assert.Equal(100, m.CurrentHealth));
        Assert.True(GameRun.Until(() => team.Any(m => m.CurrentHealth < 100), 300));
        Assert.Equal(1, alienSpeed.Multiplier);

        Empower(team[1], false);
        var ticks = new List<(float Time, float Damage)>();
        float health = other.CurrentHealth;
        Assert.True(GameRun.Until(() =>
        {
            if (other.CurrentHealth < health) ticks.Add((Time.time, health - other.CurrentHealth));
            health = other.CurrentHealth;
            return ticks.Count > 0 && other.GetComponentInChildren<PoisonDebuff>() == null;
        }, 600));
        Assert.Equal(new[] { 60f, 60f, 60f }, ticks.Select(t => t.Damage));
        Assert.Equal(new[] { 1f, 1f }, new[] { ticks[1].Time - ticks[0].Time, ticks[2].Time - ticks[1].Time }, new FloatComparer(0.05f));

        Empower(team[0]);
        float buffed = Time.time;
        Assert.All(team, m => Assert.Equal(2, m.GetComponent<CombatActorSpeedController>().Multiplier));
        float start = team[0].NormalizedSpeed;
        GameRun.Until(() => false, 6);
        Assert.Equal(0.4f, team[0].NormalizedSpeed - start, 3);
        Assert.True(GameRun.Until(() => team[0].GetComponent<CombatActorSpeedController>().Multiplier == 1, 300));
        Assert.Equal(8f, Time.time - buffed, 1);
    }

    /// <summary>Two superfans' thunder solos overlap: as each buff ends it takes off its own share of the speed.</summary>
    [Fact]
    public void OverlappingSpeedBuffsEndAtTheBaseSpeed()
    {
        GameRun.StartConvention();
        Combat combat = Fight(new[] { Fan(103, 1, 1), Fan(103, 1, 1) }, Alien(EEnemy.Capuli, 1000, 300));
        List<CombatTeamMember> team = combat.PlayerTeam.MemberList;
        Assert.True(GameRun.Until(() => team.All(m => m.IsEligibleForCommand), 60));
        Empower(team[0], false);
        Empower(team[1]);
        Assert.Equal(3, team[0].GetComponent<CombatActorSpeedController>().Multiplier);
        Assert.True(GameRun.Until(() => team[0].GetComponentInChildren<SpeedBuff>() == null, 600));
        Assert.Equal(1, team[0].GetComponent<CombatActorSpeedController>().Multiplier);
    }

    /// <summary>
    /// An alien's attack opens the superfan's defense window; the player's touch on the superfan within it
    /// blocks half of the damage (the superfan's 50% mitigation: 8 becomes 4); an attack let through deals all 8.
    /// </summary>
    [Fact]
    public void TouchInTheDefenseWindowReducesTheDamage()
    {
        GameRun.StartConvention();
        Combat combat = Fight(new[] { Fan(101, 1000) }, Alien(EEnemy.Corpolian, 1, 60, 6));
        var fan = (PlayerCombatActor)combat.PlayerTeam.MemberList[0];

        Assert.True(GameRun.Until(() => fan.IsDefenseWindowOpened, 120));
        Touch(fan.transform.position, TouchPhase.Began);
        Touch(fan.transform.position, TouchPhase.Ended);
        Assert.True(fan.mDefenseController.IsDefenseSuccessful);
        Assert.True(GameRun.Until(() => fan.CurrentHealth < 100, 120));
        Assert.Equal(96, fan.CurrentHealth);

        Assert.True(GameRun.Until(() => fan.CurrentHealth < 96, 300));
        Assert.False(fan.mDefenseController.IsDefenseSuccessful);
        Assert.Equal(88, fan.CurrentHealth);
    }

    /// <summary>
    /// Orbs appear on the board (one every 2 s of combat time); each tapped power orb adds its value to the
    /// power meter, up to full. The full meter dragged onto the floor stays full; dragged onto a superfan it
    /// is spent on the superfan's power ability.
    /// </summary>
    [Fact]
    public void TappedOrbsFillThePowerMeterThatASuperfanSpends()
    {
        GameRun.StartConvention();
        Combat combat = Fight(new[] { Fan(101, 1) }, Alien(EEnemy.Corpolian, 1000, 300));
        var fan = (PlayerCombatActor)combat.PlayerTeam.MemberList[0];
        CombatPowerMeterOperator meter = CombatPowerMeterOperator.Instance;
        Assert.Equal(0, meter.CurrentValue);

        PowerMeterCombatOrb first = null;
        Assert.True(GameRun.Until(() => (first = UnityEngine.Object.FindObjectsOfType<PowerMeterCombatOrb>().FirstOrDefault(o => !o.IsCollected)) != null, 150));
        first.OnPointerDown(null);
        Assert.True(GameRun.Until(() => meter.CurrentValue > 0, 60));
        Assert.Equal(first.Value, meter.CurrentValue);

        int tapped = first.Value;
        Assert.True(GameRun.Until(() =>
        {
            foreach (AbstractCombatOrb orb in UnityEngine.Object.FindObjectsOfType<AbstractCombatOrb>().Where(o => !o.IsCollected && !o.IsCollectionMissed))
            {
                if (orb is PowerMeterCombatOrb) tapped += orb.Value;
                orb.OnPointerDown(null);
            }
            return meter.IsFull;
        }, 3000));
        Assert.True(tapped >= meter.MaximumValue);
        Assert.Equal(meter.MaximumValue, meter.CurrentValue);

        Touch(CombatView.Instance.CombatPowerMeter.transform.position, TouchPhase.Began);
        Touch(fan.transform.position + new Vector3(0, 0, -4), TouchPhase.Moved);
        Touch(fan.transform.position + new Vector3(0, 0, -4), TouchPhase.Ended);
        Assert.True(meter.IsFull);
        Assert.False(fan.GetComponent<CombatPowerAbilityController>().IsPowerAbilityActivated);

        Assert.True(GameRun.Until(() => fan.IsEligibleForCommand, 60));
        Drag(CombatView.Instance.CombatPowerMeter, fan);
        Assert.Equal(0, meter.CurrentValue);
        Assert.Equal(1, fan.PowerUsage);
        Assert.IsType<LeadStormData>(fan.ActionList.Single());
    }

    /// <summary>
    /// The alien invasion's combat of those superfans from its popup, run until its loop runs; the combat's
    /// outcome is kept as the combat module raises it.
    /// </summary>
    private Combat InvasionCombat(out EnemyGroup aGroup, params int[] aFans)
    {
        return Assign(OpenAssignmentPopup(out aGroup), aFans);
    }

    /// <summary>The player taps those superfans in the assignment popup and starts the fight; runs until its loop runs.</summary>
    private Combat Assign(SuperfanCombatAssignmentPopupView aView, params int[] aFans)
    {
        foreach (SuperfanSelectionEntry entry in UnityEngine.Object.FindObjectsOfType<SuperfanSelectionEntry>().Where(e => aFans.Contains((int)e.Superfan.Id)))
            entry.OnPointerClick(null);
        aView.StartFightButton.onClick.Invoke();
        mOutcome = null;
        CombatModule.Instance.CombatEnded += aOutcome => mOutcome = aOutcome;
        return WaitForCombat();
    }

    private CombatOutcome mOutcome;

    /// <summary>Runs frames until the combat's outcome is back in the convention (at most aFrames).</summary>
    private bool Outcome(int aFrames)
    {
        return GameRun.Until(() => mOutcome != null && !CombatModule.Instance.IsInCombat, aFrames);
    }

    /// <summary>
    /// The player sends each ready superfan at an alien until the aliens are knocked out: victory. Back in
    /// the convention the alien group leaves (the invasion ends) and the victory's loot lands as doobers.
    /// </summary>
    [Fact]
    public void VictoryEndsTheInvasionWithItsLoot()
    {
        GameRun.StartConvention();
        Unlock(101, 102, 103);
        Win(InvasionCombat(out EnemyGroup group, 101, 102, 103));
        Assert.Equal(0, UnityEngine.Object.FindObjectsOfType<Doober>().Length);
        Assert.True(Outcome(600));

        Assert.Equal(ECombatOutcomeType.Victory, mOutcome.OutcomeType);
        Assert.All(mOutcome.EnemyOutcomeList, o => Assert.Equal(0, o.Health));
        Assert.Null(HUDManager.Instance.GetHudScreen(EScreen.HudCombat));
        Assert.True(group == null);
        Assert.False(GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent1));
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Doober>());
    }

    /// <summary>
    /// Two alien invasions in the convention: the victory over one group ends its invasion with one loot;
    /// the other group stays and its invasion goes on, until its own combat's victory ends it with its loot.
    /// </summary>
    [Fact]
    public void VictoryDefeatsOnlyTheGroupFought()
    {
        GameRun.StartConvention();
        Unlock(101, 102, 103);
        var other = (GameEvent1)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent1);
        Assert.True(GameRun.Until(() => other.EnemyGroup != null && other.EnemyGroup.Notification != null, 300));
        Win(InvasionCombat(out EnemyGroup group, 101, 102, 103));
        Assert.True(Outcome(600));
        GameRun.Until(() => false, 5);

        Assert.True(group == null);
        Assert.False(other.EnemyGroup.GroupIsDefeated);
        Assert.Equal(2, other.EnemyGroup.MemberList.Count(m => m != null));
        Assert.True(GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent1));
        // One victory's loot: a doober.
        int loot = UnityEngine.Object.FindObjectsOfType<Doober>().Single().UniqueId;

        Win(Assign(TapAlert(other.EnemyGroup), 101, 102, 103));
        Assert.True(Outcome(600));
        Assert.Equal(ECombatOutcomeType.Victory, mOutcome.OutcomeType);
        Assert.False(GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent1));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Doober>(), d => d.UniqueId > loot);
    }

    /// <summary>The player sends each ready superfan at an alien until the aliens are knocked out.</summary>
    private static void Win(Combat aCombat)
    {
        for (int i = 0; i < 3000 && aCombat.EnemyTeam.MemberList.Any(m => !m.IsKnockedOut); i++)
        {
            CombatTeamMember fan = aCombat.PlayerTeam.MemberList.FirstOrDefault(m => m.IsEligibleForCommand);
            if (fan != null) Drag(fan, aCombat.EnemyTeam.MemberList.First(m => !m.IsKnockedOut));
            else GameRun.Until(() => false, 1);
        }
    }

    /// <summary>
    /// The player lets the aliens knock the only superfan out: defeat, no loot (the invasion gives none for a
    /// defeat); the superfan is knocked out in the convention too, and the aliens stay, free to be fought again.
    /// </summary>
    [Fact]
    public void DefeatKnocksTheSuperfanOutAndTheAliensStay()
    {
        GameRun.StartConvention();
        Unlock(101);
        Combat combat = InvasionCombat(out EnemyGroup group, 101);
        Assert.True(Outcome(3000));

        Assert.Equal(ECombatOutcomeType.Defeat, mOutcome.OutcomeType);
        // Knocked out (0), the superfan's health regenerates from zero in the convention.
        Assert.Equal(0, mOutcome.SuperfanOutcomeList.Single().Health);
        Superfan superfan = SuperfanModule.Instance.GetSuperfan((ESuperfan)101);
        Assert.True(superfan.Health.Health <= superfan.Template.regenValue);
        Assert.Equal(mOutcome.EnemyOutcomeList.Select(o => o.Health), group.MemberList.Select(m => m.GetComponent<EnemyController>().Health));
        Assert.All(group.MemberList, m => Assert.False(m.GetComponent<EnemyController>().IsEngagedInCombat));
        Assert.True(GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent1));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Doober>());
    }

    /// <summary>The combat HUD's forfeit button ends the combat at once with no outcome: the superfan keeps its health.</summary>
    [Fact]
    public void ForfeitEndsTheCombatWithoutOutcome()
    {
        GameRun.StartConvention();
        Unlock(101);
        Combat combat = InvasionCombat(out EnemyGroup group, 101);
        GameScreens.Tap(HUDManager.Instance.GetHudScreen(EScreen.HudCombat).transform.Find("ForfeitButton").GetComponent<UnityEngine.UI.Button>());
        Assert.True(Outcome(300));

        Assert.Equal(ECombatOutcomeType.None, mOutcome.OutcomeType);
        Assert.Equal(100, SuperfanModule.Instance.GetSuperfan((ESuperfan)101).Health.Health);
        Assert.All(group.MemberList, m => Assert.False(m.GetComponent<EnemyController>().IsEngagedInCombat));
    }

    /// <summary>
    /// After a forfeit the invasion goes on: the aliens' alert opens a second combat, whose victory ends
    /// the invasion with its loot.
    /// </summary>
    [Fact]
    public void ASecondCombatAfterAForfeitIsWonWithItsLoot()
    {
        GameRun.StartConvention();
        Unlock(101, 102, 103);
        InvasionCombat(out EnemyGroup group, 101);
        HUDManager.Instance.GetHudScreen(EScreen.HudCombat).transform.Find("ForfeitButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(Outcome(300));

        Win(Assign(TapAlert(group), 101, 102, 103));
        Assert.True(Outcome(600));
        Assert.Equal(ECombatOutcomeType.Victory, mOutcome.OutcomeType);
        Assert.False(GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent1));
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Doober>());
    }

    /// <summary>
    /// The tutorial's combat (the combat module's CombatDataScriptable, as the superfan selection launches it
    /// in the combat tutorial): its teams and stats come from the data, not from the saved superfans; won, it
    /// ends back in the convention.
    /// </summary>
    [Fact]
    public void TutorialCombatRunsFromItsCombatData()
    {
        GameRun.StartConvention();
        CombatData data = CombatModule.Instance.TutorialCombatData.CombatData;
        CombatModule.Instance.CombatEnded += aOutcome => mOutcome = aOutcome;
        Assert.True(CombatModule.Instance.CreateCombat(new CombatParameters { ScriptedCombatData = CombatModule.Instance.TutorialCombatData }));
        Combat combat = WaitForCombat();
        var fan = (PlayerCombatActor)combat.PlayerTeam.MemberList.Single();
        var alien = (EnemyCombatActor)combat.EnemyTeam.MemberList.Single();
        Assert.Equal(data.PlayerActorList[0].SuperfanId, fan.SuperfanId);
        Assert.False(SuperfanModule.Instance.GetSuperfan(fan.SuperfanId).Progression.IsUnlocked);
        Assert.Equal(data.EnemyActorList[0].EnemyId, alien.EnemyId);
        Assert.Equal(data.EnemyActorList[0].Health, alien.CurrentHealth);

        while (!alien.IsKnockedOut && GameRun.Until(() => fan.IsEligibleForCommand || alien.IsKnockedOut, 300))
            if (!alien.IsKnockedOut) Drag(fan, alien);
        Assert.True(Outcome(600));
        Assert.Equal(ECombatOutcomeType.Victory, mOutcome.OutcomeType);
        Assert.Null(HUDManager.Instance.GetHudScreen(EScreen.HudCombat));
    }

    /// <summary>
    /// The popup closed with its close button starts no combat and the aliens can be tapped again; while a
    /// combat runs, another one is refused.
    /// </summary>
    [Fact]
    public void ClosedPopupStartsNoCombatAndASecondCombatIsRefused()
    {
        GameRun.StartConvention();
        Unlock(101);
        OpenAssignmentPopup(out EnemyGroup group).CloseButton.onClick.Invoke();
        Assert.True(GameRun.Until(() => UnityEngine.Object.FindObjectOfType<SuperfanCombatAssignmentPopupView>() == null, 60));
        Assert.False(CombatModule.Instance.IsInCombat);

        SuperfanCombatAssignmentPopupView view = TapAlert(group);
        UnityEngine.Object.FindObjectOfType<SuperfanSelectionEntry>().OnPointerClick(null);
        view.StartFightButton.onClick.Invoke();
        Combat combat = WaitForCombat();
        Assert.False(CombatModule.Instance.CreateCombat(new CombatParameters { ScriptedCombatData = CombatModule.Instance.TutorialCombatData }));
        Assert.Same(combat, CombatModule.Instance.CurrentCombat);
    }

    private class FloatComparer : IEqualityComparer<float>
    {
        private readonly float mPrecision;
        public FloatComparer(float aPrecision = 0.002f) { mPrecision = aPrecision; }
        public bool Equals(float aX, float aY) { return Math.Abs(aX - aY) < mPrecision; }
        public int GetHashCode(float aValue) { return 0; }
    }
}
