/*
 * A log4net appender that renders each event through its layout and passes the text to Unity's log
 * handler, along with a Unity context object when the message carries one.
 */
using JetBrains.Annotations;
using log4net.Appender;
using log4net.Core;
using UnityEngine;

namespace BelmeZa
{
  public  class UnityDebugAppender : AppenderSkeleton
  {
    /// <summary>
    /// Read once when the type is initialized, so a handler installed later on Debug.logger is not
    /// picked up.
    /// </summary>
    [NotNull] private static ILogHandler m_UnityLogHandler = UnityEngine.Debug.logger.logHandler;

    /// <summary>
    /// log4net expects a layout to be configured for this appender, and RenderLoggingEvent applies
    /// it.
    /// </summary>
    protected override bool RequiresLayout { get { return true; } }

    protected override void Append(LoggingEvent loggingEvent)
    {
      LogType vLogLevel;

      // Info and everything below it map to LogType.Log, Warn maps to LogType.Warning, and Error,
      // Fatal or anything higher maps to LogType.Error.
      if (loggingEvent.Level <= Level.Info)
        vLogLevel = LogType.Log;
      else if (loggingEvent.Level <= Level.Warn)
        vLogLevel = LogType.Warning;
      else
        vLogLevel = LogType.Error;

      // Only LogMessageWithContext messages, which come from LogWrapper's context overloads,
      // supply a context; every other message passes null.
      if (!(loggingEvent.MessageObject is LogMessageWithContext)) {
        LogMessageUtils.CropAndLog(RenderLoggingEvent(loggingEvent),
          m_UnityLogHandler, vLogLevel, null);

        return;
      }

      LogMessageUtils.CropAndLog(RenderLoggingEvent(loggingEvent), m_UnityLogHandler, vLogLevel,
        ((LogMessageWithContext)loggingEvent.MessageObject).Context);
    }
  }
}
