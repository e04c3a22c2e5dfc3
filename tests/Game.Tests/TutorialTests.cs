using System;
using System.Collections.Generic;
using System.Linq;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The running game's scripted tutorials and character dialogs.</summary>
public class TutorialTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    internal static void TapDialog()
    {
        Object.FindObjectOfType<DialogView>().OnPointerClick(new PointerEventData(null));
        GameRun.Until(() => false, 2);
    }

    /// <summary>
    /// A dialog of the templates shown in the dialog screen a step per tap: the convention is paused and
    /// blocked while it plays and resumes when its last step is tapped.
    /// </summary>
    [Fact]
    public void DialogPlaysStepByStepWhileTheConventionIsPaused()
    {
        GameRun.StartConvention();
        var steps = new List<int>();
        int ended = 0;
        DialogModule.Instance.DialogStepChanged += steps.Add;
        DialogModule.Instance.DialogEnded += () => ended++;
        DialogView view = Object.FindObjectOfType<DialogView>();

        // A game event opens its dialog (a mission's or an NPC's start does the same).
        Assert.True(DialogModule.Instance.StartDialog(1));
        Assert.False(DialogModule.Instance.StartDialog(1));
        Assert.True(ConventionModule.Instance.IsConventionPaused);
        Assert.Equal("dialog_01_step_1", view.m_DialogText.text);
        Assert.Equal("wray", view.m_CharacterContainer.GetChild(0).name);

        TapDialog();
        Assert.Equal("dialog_01_step_2", view.m_DialogText.text);
        TapDialog();

        Assert.Equal(new[] { 1 }, steps);
        Assert.Equal(1, ended);
        Assert.False(DialogModule.Instance.IsDialogActive);
        Assert.False(view.m_DialogContainer.activeSelf);
        Assert.False(ConventionModule.Instance.IsConventionPaused);
    }

    /// <summary>
    /// A tutorial step's zoom on its target (CameraFocusDependency with ZoomOnTarget) brings the camera in to the
    /// asked distance (0 % of the range: MinDistance) and then tells the step it is done.
    /// </summary>
    [Fact]
    public void CameraZoomOnTargetReachesItsDistanceAndEnds()
    {
        GameRun.StartConvention();
        SimpleRpgCamera camera = CameraUtil.CameraTarget.m_SimpleCamera;
        bool finished = false;
        camera.StartZoomingInOnTarget(0f, 0.5f, () => finished = true);

        Assert.True(GameRun.Until(() => finished, 300));
        GameRun.Until(() => false, 5);
        Assert.Equal(camera.MinDistance, Vector3.Distance(camera.transform.position, CameraUtil.CameraTarget.transform.position), 0);
    }

    /// <summary>Boots to the convention as a user does, the tutorials left on (GameRun.StartConvention turns them off).</summary>
    private static TutorialModule StartWithTutorials(bool aIsRestart)
    {
        if (aIsRestart) GameRun.Restart(aIsIntoConvention: false); else GameRun.Start();
        Assert.True(GameRun.Until(() => MonoSingleton<ConventionModule>.IsInstantiated && ConventionModule.Instance.IsInConvention, 3000));
        return TutorialModule.Instance;
    }

    private static void RunToStep(TutorialModule aTutorials, string aStep)
    {
        Assert.True(GameRun.Until(() => aTutorials.ScriptedTutorialAsset.CurrentStep.TutorialStepName == aStep, 600), "step " + aStep);
    }

    /// <summary>
    /// A new game at level 1 starts tutorial 1 once the convention launches; its steps follow their
    /// dependencies (spawn, camera focus, dialog, pointer, button click, reward, timer) with the HUD's other
    /// buttons locked and saving held until the end, when its completion is saved and kept after a restart.
    /// </summary>
    [Fact]
    public void FirstTutorialRunsItsStepsAndItsCompletionIsSaved()
    {
        TutorialModule tutorials = StartWithTutorials(false);
        Assert.True(GameRun.Until(() => tutorials.IsTutorialActive(1), 100));
        int saves = 0;
        SaveModule.Instance.SaveStateSaving += aState => saves++;
        ShowdownHUDView hud = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
        ButtonIgloo feed = ButtonIgloo.GetButtonByUniqueId(GameBoot.TutorialFeedButtonId);
        Assert.True(ButtonIgloo.IsLocked);
        Assert.False(feed.interactable);

        RunToStep(tutorials, "Dialog");
        AttendantController attendant = tutorials.ScriptedTutorialAsset.TargetAttendant;
        Assert.True(Vector3.Distance(CameraUtil.CameraTarget.transform.position, attendant.transform.position) < 2f);
        Assert.True(DialogModule.Instance.IsDialogActive);
        TapDialog();
        TapDialog();

        RunToStep(tutorials, "Click");
        GameRun.Until(() => false, 5);
        Assert.Same(hud, TutorialPointerUtil.Get(GameBoot.TutorialHypeGaugePointable).GetComponentInParent<ShowdownHUDView>());
        Assert.Equal("tutorial_01_tap_feed", tutorials.TutorialScreen.TutorialStepText.text);
        Assert.True(ConventionModule.Instance.IsConventionPaused);
        Assert.True(tutorials.TutorialScreen.Blocker.activeSelf);
        Assert.True(feed.interactable);
        int soft = InventoryModule.Instance.SoftCurrency.Quantity;
        GameScreens.Tap(feed);

        RunToStep(tutorials, "Timer");
        Assert.Equal(soft + 100, InventoryModule.Instance.SoftCurrency.Quantity);
        Assert.False(ButtonIgloo.IsLocked);
        Assert.False(tutorials.TutorialScreen.Blocker.activeSelf);
        // The tap did what the button does: the feed popup (which pauses the convention too) is open; closed here.
        TweeterFeedPopupView popup = null;
        Assert.True(GameRun.Until(() => (popup = Object.FindObjectOfType<TweeterFeedPopupView>()) != null, 30));
        GameRun.Until(() => false, 10); // past the buttons' shared cooldown
        GameScreens.Tap(popup.m_CloseButton);
        Assert.True(GameRun.Until(() => !ConventionModule.Instance.IsConventionPaused, 30));
        Assert.Equal(0, saves);
        Assert.True(GameRun.Until(() => !tutorials.IsTutorialActive(), 100));
        Assert.True(tutorials.IsTutorialCompleted(1));
        Assert.Equal(1, saves);

        tutorials = StartWithTutorials(true);
        Assert.True(tutorials.IsTutorialCompleted(1));
        Assert.False(tutorials.IsTutorialIncoming(1));
        Assert.False(GameRun.Until(() => tutorials.IsTutorialActive(), 30));
    }

    /// <summary>
    /// Tutorial 1, launched on a new game's convention and ended for now (not completed), gives multi-touch back
    /// and goes back at the head of the tutorials still to launch.
    /// </summary>
    [Fact]
    public void ATutorialEndedForNowGivesMultiTouchBackAndWaitsToLaunchAgain()
    {
        TutorialModule tutorials = StartWithTutorials(false);
        Assert.True(GameRun.Until(() => tutorials.IsTutorialActive(1), 100));
        Assert.False(Input.multiTouchEnabled);

        tutorials.EndTutorialTemporarily();

        Assert.False(tutorials.IsTutorialActive());
        Assert.False(tutorials.IsTutorialCompleted(1));
        Assert.True(Input.multiTouchEnabled);
        Assert.True(tutorials.IsTutorialIncoming(1));
    }

    /// <summary>
    /// A level-2 player, past tutorial 1's level (not retroactive), has it started by reference (as the collectible
    /// office starts its own) and ended for now: it is not put in the list of tutorials to launch, which stays readable.
    /// </summary>
    [Fact]
    public void ATutorialStartedByReferenceAndEndedForNowIsNotQueuedToLaunch()
    {
        GameRun.StartConvention();
        InventoryModule.Instance.SetExperience(InventoryModule.Instance.ExperienceTable.GetLevelLowerLimit(2));
        SaveModule.Instance.SaveCurrentState(true);
        TutorialModule tutorials = StartWithTutorials(true);
        Assert.False(GameRun.Until(() => tutorials.IsTutorialActive(), 30));

        Assert.True(tutorials.StartTutorialIfRequirementsMet(1));
        tutorials.EndTutorialTemporarily();

        Assert.False(tutorials.IsTutorialActive());
        Assert.False(tutorials.IsTutorialIncoming(1));
    }

    /// <summary>
    /// A tutorial step that sends a notification with Wray as its target puts the alert on Wray's booth and waits
    /// until the player taps it.
    /// </summary>
    [Fact]
    public void ANotificationStepOnWrayAlertsHisBoothUntilTapped()
    {
        GameRun.StartConvention();
        BoothController wrayBooth = ConventionComponent.Instance.Booths.Find(x => x.Template.referenceId == BoothController.WrayBoothReferenceId);
        SendNotificationDependency dependency = ScriptableObject.CreateInstance<SendNotificationDependency>();
        dependency.TargetType = SendNotificationDependency.ESND_TargetType.Wray;

        dependency.Init();

        Assert.False(dependency.Verify());
        ConventionNotificationManager.Instance.ActiveNotifications.First(alert => alert.Info.NotificationTarget == wrayBooth.gameObject).m_NotificationButton.onClick.Invoke();
        Assert.True(dependency.Verify());
    }
}
