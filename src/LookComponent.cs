/*
 * Connects the convention modules to the active ConventionSkin. On start it gives the skin
 * WorldVisualTransform as its container, builds the visual in a coroutine and marks the component
 * ready when that finishes. After that it resizes the skin and redraws its floor props on the
 * first convention launch, and whenever a floor expansion is previewed or canceled.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class LookComponent : AbstractConventionComponent
{
    #region Public Members
    public Transform WorldVisualTransform;
    #endregion


    #region Logic
    protected override void Destroy()
    {
        if (MonoSingleton<ConventionEditorModule>.IsInstantiated)
        {
            // The editor module may already be gone at teardown, in which case unsubscribing is
            // skipped.
            MonoSingleton<ConventionEditorModule>.Instance.FloorExpanding -= OnFloorExpanding;
            MonoSingleton<ConventionEditorModule>.Instance.FloorExpansionCanceled -= OnFloorExpansionCanceled;
        }
    }

    protected override void OnStart()
    {
        MonoSingleton<ConventionEditorModule>.Instance.FloorExpanding += OnFloorExpanding;
        MonoSingleton<ConventionEditorModule>.Instance.FloorExpansionCanceled += OnFloorExpansionCanceled;

        MonoSingleton<ConventionModule>.Instance.ConventionLaunched += OnConventionLaunched;

        StartCoroutine(LoadVisual());
    }

    public override void OnConventionReady()
    {
        // We don't need this
    }

    private IEnumerator LoadVisual()
    {
        ConventionSkin lActiveSkin = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin;
        // The container must be set before CreateVisual, which parents everything under it.
        lActiveSkin.SetVisualContainer(WorldVisualTransform);

        yield return StartCoroutine(lActiveSkin.CreateVisual());

        IsReady = true;
    }

    private static void OnConventionLaunched()
    {
        // Unsubscribing here makes this handler run only for the first launch.
        MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= OnConventionLaunched;

        ConventionSkin lActiveSkin = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin;
        lActiveSkin.AdjustToSize(MonoSingleton<ConventionEditorModule>.Instance.TotalFloorSize);
        lActiveSkin.RedrawFloorProps();
    }

    private static void OnFloorExpanding()
    {
        // Previews the next size, the current total plus m_ExpandIncrease; the cancel handler
        // below puts the skin back to TotalFloorSize.
        int lConventionNewSize = MonoSingleton<ConventionEditorModule>.Instance.TotalFloorSize + MonoSingleton<ConventionEditorModule>.Instance.m_ExpandIncrease;

        ConventionSkin lActiveSkin = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin;
        lActiveSkin.AdjustToSize(lConventionNewSize);
        lActiveSkin.RedrawFloorProps();
    }

    private static void OnFloorExpansionCanceled()
    {
        ConventionSkin lActiveSkin = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin;
        lActiveSkin.AdjustToSize(MonoSingleton<ConventionEditorModule>.Instance.TotalFloorSize);
        lActiveSkin.RedrawFloorProps();
    }
    #endregion
}
