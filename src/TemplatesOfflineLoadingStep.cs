/*
 * Loads templates from the offline source as one loading step, calling FetchOfflineTemplateCensus
 * and then FetchOfflineTemplates. A census error ends the step with TemplateFileFailed. Otherwise
 * the census item count is stored as the progress denominator, and per-file and all-files
 * listeners are added before the files are requested. Each file event raises progress by one item.
 * The all-files handler removes both listeners and reports Success for Success or
 * TemplateFilesLoadedFaked, and TemplateFileFailed for any other code.
 */
using BelmeZa;

public class TemplatesOfflineLoadingStep : AbstractLoadingStep
{
    int mTotalCensusItems;
    /// <summary>
    /// Reset in Execute so progress restarts from zero whenever the step runs again.
    /// </summary>
    int mLoadedCensusItems;

    //-------------------------------------------------------------------------
    public TemplatesOfflineLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight)
    : base(aLoadingStepHandler, aStepWeight)
    {
        TrackingName = "templateOfflineLoadingCompletion";
    }

    //-------------------------------------------------------------------------
    public override void Execute()
    {
        mLoadedCensusItems = 0;

        MonoSingleton<TemplateManager>.Instance.OnTemplateCensusUpdated += OnTemplateCensusUpdated;
        MonoSingleton<TemplateManager>.Instance.FetchOfflineTemplateCensus();
    }

    //-------------------------------------------------------------------------
    void OnTemplateCensusUpdated(ETemplateErrorCode aErrorCode)
    {
        MonoSingleton<TemplateManager>.Instance.OnTemplateCensusUpdated -= OnTemplateCensusUpdated;

        if (aErrorCode != ETemplateErrorCode.Success)
            NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.TemplateFileFailed);
        else
        {
            mTotalCensusItems = MonoSingleton<TemplateManager>.Instance.CensusItemsCount;
            // Listeners are added before FetchOfflineTemplates, so events raised during that call
            // are not missed.
            MonoSingleton<TemplateManager>.Instance.OnTemplateSingleFileUpdated += OnTemplateSingleFileUpdated;
            MonoSingleton<TemplateManager>.Instance.OnTemplateFilesUpdated += OnTemplateFilesUpdated;

            MonoSingleton<TemplateManager>.Instance.FetchOfflineTemplates();
        }
    }

    //-------------------------------------------------------------------------
    void OnTemplateSingleFileUpdated()
    {
        ++mLoadedCensusItems;

        // E.g. the 3rd file of a 12-item census sets Progress to 3/12 = 0.25.
        Progress = (float)mLoadedCensusItems / mTotalCensusItems;
        NotifyLoadingStepUpdated();
    }

    //-------------------------------------------------------------------------
    void OnTemplateFilesUpdated(ETemplateErrorCode aErrorCode)
    {
        MonoSingleton<TemplateManager>.Instance.OnTemplateSingleFileUpdated -= OnTemplateSingleFileUpdated;
        MonoSingleton<TemplateManager>.Instance.OnTemplateFilesUpdated -= OnTemplateFilesUpdated;

        if (aErrorCode == ETemplateErrorCode.Success ||
            aErrorCode == ETemplateErrorCode.TemplateFilesLoadedFaked)
            NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
        else
            NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.TemplateFileFailed);
    }
}
