/*
 * Fetches the latest template census and then the template files, as one loading step. Execute
 * resets the loaded count and listens for the census result; a failed census ends the step with
 * TemplateFileFailed. On success the census item count becomes the progress denominator, and
 * per-file and all-files events are subscribed before the files are fetched. The all-files handler
 * drops both subscriptions and maps Success or TemplateFilesLoadedFaked to Success and any other
 * code to TemplateFileFailed.
 */
using BelmeZa;

public class TemplatesLoadingStep : AbstractLoadingStep
{
    int mTotalCensusItems;
    /// <summary>
    /// Counts per-file events since Execute; it is reset there so a rerun of the step starts from
    /// zero.
    /// </summary>
    int mLoadedCensusItems;

    //-------------------------------------------------------------------------
    public TemplatesLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight)
    : base(aLoadingStepHandler, aStepWeight)
    {
        TrackingName = "templateLoadingCompletion";
    }

    //-------------------------------------------------------------------------
    public override void Execute()
    {
        mLoadedCensusItems = 0;

        MonoSingleton<TemplateManager>.Instance.OnTemplateCensusUpdated += OnTemplateCensusUpdated;
        MonoSingleton<TemplateManager>.Instance.FetchLatestTemplateCensus();
    }

    //-------------------------------------------------------------------------
    void OnTemplateCensusUpdated(ETemplateErrorCode aErrorCode)
    {
        // Unsubscribed first, since the census result is wanted only once per Execute.
        MonoSingleton<TemplateManager>.Instance.OnTemplateCensusUpdated -= OnTemplateCensusUpdated;

        if (aErrorCode != ETemplateErrorCode.Success)
            NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.TemplateFileFailed);
        else
        {
            mTotalCensusItems = MonoSingleton<TemplateManager>.Instance.CensusItemsCount;
            MonoSingleton<TemplateManager>.Instance.OnTemplateSingleFileUpdated += OnTemplateSingleFileUpdated;
            MonoSingleton<TemplateManager>.Instance.OnTemplateFilesUpdated += OnTemplateFilesUpdated;

            MonoSingleton<TemplateManager>.Instance.FetchLatestTemplates();
        }
    }

    //-------------------------------------------------------------------------
    void OnTemplateSingleFileUpdated()
    {
        ++mLoadedCensusItems;

        // Loaded files over the census total; e.g. 5 files of a 20-item census give 0.25.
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
