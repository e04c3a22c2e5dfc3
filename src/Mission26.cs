/*
 * Each FeverModeActivated raised by the Wray booth's fever mode controller, reached through
 * ConventionEditorModule, calls IncrementProgress directly. That booth is dereferenced both when
 * subscribing in StartMission and when unsubscribing in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission26 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.FeverModeController.FeverModeActivated -= IncrementProgress;
    }

    protected override void StartMission()
    {
        MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.FeverModeController.FeverModeActivated += IncrementProgress;
    }
    #endregion
}
