/*
 * Base for one weighted step of a loading sequence. Subclasses implement Execute, update Progress
 * and TrackingName, and report progress and completion, with a status code, to the handler given
 * at construction. The step's weight stays fixed once constructed.
 */
using System;

public abstract class AbstractLoadingStep
{
    protected ILoadingStepHandler mLoadingStepHandler;

    public abstract void Execute();

    public AbstractLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight)
    {
        mLoadingStepHandler = aLoadingStepHandler;
        Weight = aStepWeight;
    }

    public int Weight { get; private set; }
    public float Progress { get; protected set; }
    public string TrackingName { get; protected set; }

    protected void NotifyLoadingStepUpdated()
    {
        mLoadingStepHandler.OnLoadingStepProgress(this);
    }

    protected void NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode aStatusCode)
    {
        mLoadingStepHandler.OnLoadingStepCompleted(this, aStatusCode);
    }
}
