namespace allalor.common.log
{
    /// <summary>
    /// Importance of a library log message, from the most detailed to the most severe. Log.Level
    /// keeps the messages at or above it.
    /// </summary>
    public enum LogLevel
    {
        VERBOSE,
        DEBUG,
        INIT,
        IMPORTANT,
        WARNING,
        ERROR
    }
}
