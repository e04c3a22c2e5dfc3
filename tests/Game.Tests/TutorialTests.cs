using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The running game's scripted tutorials and character dialogs.</summary>
public class TutorialTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    private static void TapDialog()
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
}
