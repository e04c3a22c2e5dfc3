/// <summary>
/// Define a contract for a AnalyticController.
/// </summary>
public interface IAnalyticController
{
    /// <summary>
    /// Determines if the AnalyticController has been initialized.
    /// </summary>
    bool IsInitialized { get;}

    /// <summary>
    /// Initialize the AnalyticController.
    /// </summary>
    void Initialize();

    /// <summary>
    /// Log the desired event to the backend.
    /// </summary>
    /// <param name="a_Event">Event to be logged to the backend.</param>
    void LogEvent(BaseAnalyticEvent a_Event);

    /// <summary>
    /// Called by the <see cref="MonoBehaviour"/> to tell we're quitting the application
    /// </summary>
    void ApplicationQuit();
}
