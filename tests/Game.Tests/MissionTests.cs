using System;
using System.Linq;
using BelmeZa;
using Xunit;

/// <summary>Missions in the running convention (MissionModule) and their popup (MissionPopupView).</summary>
public class MissionTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>
    /// At level 2 the group's three missions of that level are given; the tips one completes when
    /// Karen gives a tip (her game event); in the mission popup (the cellphone's button) its card alone
    /// offers the claim: its reward is claimed and a new mission takes its slot, then a mission is
    /// skipped, and the next skip waits for the cooldown.
    /// </summary>
    [Fact]
    public void AMissionProgressesOnItsEventIsClaimedAndSkippedOnItsCooldown()
    {
        RewardTests.Play();
        // Level 2, where missions start (experience given through the inventory); its popup closed.
        InventoryModule.Instance.AddExperience(InventoryModule.Instance.ExperienceTable.GetLevelLowerLimit(2));
        ((LevelUpPopupController)RewardTests.Shown(EScreen.PopupLevelUp)).OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.PopupLevelUp) == null, 300));

        MissionModule lMissions = MissionModule.Instance;
        Assert.Equal(new[] { EMission.Mission5, EMission.Mission9, EMission.Mission22 }, Enumerable.Range(0, 3).Select(i => lMissions.GetActiveMissionAtIndex(i).MissionId).OrderBy(m => m));
        int lTips = Enumerable.Range(0, 3).First(i => lMissions.GetActiveMissionAtIndex(i).MissionId == EMission.Mission22);
        AbstractMission lMission = lMissions.GetActiveMissionAtIndex(lTips);
        // Karen's tips, as the game event module launches them.
        GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent3);
        Assert.True(GameRun.Until(() => lMission.IsCompleted, 300));

        // The cellphone's missions button opens the popup; only the completed mission's card offers its claim.
        CheatTests.Tap(UnityEngine.Object.FindObjectOfType<CellphoneHudView>().MissionsButton.GetComponent<ButtonIgloo>());
        MissionPopupView lPopup = RewardTests.Shown(EScreen.PopupMission).GetComponent<MissionPopupView>();
        int lOther = (lTips + 1) % 3;
        AbstractMission lSkipped = lMissions.GetActiveMissionAtIndex(lOther);
        CheatTests.Tap(lPopup.MissionDisplayList[lOther].CompletionButton);
        Assert.Same(lSkipped, lMissions.GetActiveMissionAtIndex(lOther));
        CheatTests.Tap(lPopup.MissionDisplayList[lTips].CompletionButton);
        Assert.NotSame(lMission, lMissions.GetActiveMissionAtIndex(lTips));
        Assert.Equal(0, lMissions.GetActiveMissionAtIndex(lTips).ProgressCount);

        lPopup.MissionDisplayList[lOther].SkipButton.onClick.Invoke();
        Assert.NotSame(lSkipped, lMissions.GetActiveMissionAtIndex(lOther));
        GameRun.Until(() => false, 60);
        Assert.False(lPopup.MissionDisplayList[lOther].SkipButton.interactable);
        AbstractMission lKept = lMissions.GetActiveMissionAtIndex(lOther);
        lPopup.MissionDisplayList[lOther].SkipButton.onClick.Invoke();
        Assert.Same(lKept, lMissions.GetActiveMissionAtIndex(lOther));
    }
}
