/*
 * Loads save states from the current platform as one loading step. When the SaveModule calls back,
 * progress is reported at 0.5 and then set to 1 with Success in the same call, so there is no real
 * intermediate progress.
 */
using UnityEngine;
using BelmeZa;

public class OpenSaveStatesLoadingStep : AbstractLoadingStep
{
    public OpenSaveStatesLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight)
    : base(aLoadingStepHandler, aStepWeight)
    {
        TrackingName = "openSaveStates";
    }

    //-------------------------------------------------------------------------
    public override void Execute()
    {
        MonoSingleton<SaveModule>.Instance.ReadSaveStatesFromCurrentPlatform(OnSaveStatesReady);
    }

    //-------------------------------------------------------------------------
    private void OnSaveStatesReady()
    {
		Progress = 0.5f;
		NotifyLoadingStepUpdated();

		Progress = 1;
		NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);		
    }
}
