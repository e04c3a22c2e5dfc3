/// <summary>
/// Receives progress updates and completion, with a status code, for loading steps.
/// </summary>
public interface ILoadingStepHandler
{
    void OnLoadingStepProgress(AbstractLoadingStep aLoadingStep);

    void OnLoadingStepCompleted(AbstractLoadingStep aLoadingStep, TitleModel.ETitleStatusCode aStatusCode);
}
