namespace allalor.common.log.listeners
{
    /// <summary>
    /// Receives the library log messages that pass Log.Level once registered with
    /// Log.AddListener.
    /// </summary>
    public abstract class LogListener
    {
        protected LogListener()
        {
        }

        public abstract void Write(string message, LogLevel level);
    }
}
