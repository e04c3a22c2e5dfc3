namespace BelmeZa.Logging
{
    /// <summary>A named logger as the logger factory adapters hand it out.</summary>
    public interface ILog
    {
        void Trace(object message);

        bool IsTraceEnabled { get; }

        bool IsDebugEnabled { get; }

        bool IsErrorEnabled { get; }

        bool IsFatalEnabled { get; }

        bool IsInfoEnabled { get; }

        bool IsWarnEnabled { get; }
    }
}
