/// <summary>
/// Counts completed steps toward a target: Reset zeroes the count and sets the target, CompleteStep
/// adds one, and IsComplete holds once the count reaches the target. Shared is one static instance.
/// </summary>
public class CallbackWatcher
{
	public static readonly CallbackWatcher Shared = new CallbackWatcher();

    public CallbackWatcher() : this(1) { }

	public CallbackWatcher(int aStepsToComplete)
    {
        Reset(aStepsToComplete);
    }

    public int CompleteSteps { get; private set; }
    public int StepsCount { get; private set; }

    public bool IsComplete
    {
        get
        {
            // A target of 0 or less makes the watcher complete straight after Reset.
            return CompleteSteps >= StepsCount;
        }
    }

    /// <summary>
    /// Without a count the watcher waits for a single step.
    /// </summary>
    public CallbackWatcher Reset(int aStepsToComplete = 1)
    {
        CompleteSteps = 0;
        StepsCount = aStepsToComplete;
       
        return this;
    }

    public CallbackWatcher Reset(ECallbackWatcherType aType)
    {
        return Reset((int) aType);
    }

    public void CompleteStep()
    {
        CompleteSteps += 1;
    }
}
