using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Represents a consoleplus logging event definition visible to the unity editor.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A logging event is captured by sinks, generally storing the information in
    /// various format aware structures, i.e. a database.
    /// </para>
    /// </remarks>
    [Serializable]
    public class ConsolePlusEvent
    {
        #region Member Variables

        /// <summary>
        /// Order must match the numeric values of LevelIndices, since LevelDisplayName indexes this
        /// array by the enum's integer value.
        /// </summary>
        private static readonly string[] mLevelNames = new string[] {"DEBUG", "INFO", "WARN", "ERROR", "FATAL" };

        #endregion

        /// <summary>
        /// A public parameterless constructor lets Unity's serializer and callers create an event
        /// and fill it in through the setters.
        /// </summary>
        public ConsolePlusEvent(){}

        #region Public Instance Properties

        /// <summary>
        /// Gets or sets the name of the logger that logged the event.
        /// </summary>
        /// <value>The name of the logger that logged the event.</value>
        /// <remarks>
        /// <para>
        /// Gets or sets the name of the logger that logged the event.
        /// </para>
        /// </remarks>
        public string LoggerName
        {
            get { return mLoggerName; }
            set { mLoggerName = value; }
        }

        /// <summary>
        /// Gets or sets the rendered message.
        /// </summary>
        /// <value>The rendered message.</value>
        /// <remarks>
        /// <para>
        /// Gets or sets the rendered message.
        /// </para>
        /// </remarks>
        public string RenderedMessage
        {
            get { return mRenderedMessage; }
            set { mRenderedMessage = value; }
        }

        /// <summary>
        /// Gets or sets the name of the current thread. 
        /// </summary>
        /// <value>The name of the current thread.</value>
        /// <remarks>
        /// <para>
        /// Gets or sets the name of the current thread.
        /// </para>
        /// </remarks>
        public string ThreadName
        {
            get { return mThreadName; }
            set { mThreadName = value; }
        }

        /// <summary>
        /// Gets or sets the time stamp when the logging event occurred,
        /// expressed in the local time zone (<see cref="DateTime.Now"/>).
        /// </summary>
        /// <value>The time stamp when the logging event occurred.</value>
        /// <remarks>
        /// <para>
        /// Gets or sets the time stamp when the logging event occurred,
        /// expressed in the local time zone.
        /// </para>
        /// </remarks>
        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }

        /// <summary>
        /// Gets or sets the time stamp expressed in milliseconds.
        /// </summary>
        /// <value>The time stamp expressed in milliseconds.</value>
        /// <remarks>
        /// This time stamp is immune to local system time zone and
        /// changes in system time.
        /// </remarks>
        public long TimeStamp_ms
        {
            get { return mTimeStamp_ms; }
            set { mTimeStamp_ms = value; }
        }

        /// <summary>
        /// Gets or sets the location information about the logging event.
        /// </summary>
        /// <value>The location information about the logging event..</value>
        /// <remarks>
        /// <para>
        /// Gets or sets the location information about the logging event.
        /// </para>
        /// </remarks>
        public LocationInfo LocationInformation
        {
            get { return mLocationInformation; }
            set { mLocationInformation = value; }
        }

        /// <summary>
        /// Gets or sets the exception object.
        /// </summary>
        /// <value>The exception object.</value>
        /// <remarks>
        /// <para>
        /// Gets or sets the exception object.
        /// </para>
        /// </remarks>
        public Exception ExceptionObject
        {
            get { return mExceptionObject; }
            set { mExceptionObject = value; }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        /// <value>The user name.</value>
        /// <remarks>
        /// <para>
        /// Gets or sets the username
        /// </para>
        /// </remarks>
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }

        /// <summary>
        /// Gets or sets the domain that was current where the logging event was generated.
        /// </summary>
        /// <value>The domain where the logging event was generated.</value>
        /// <remarks>
        /// <para>
        /// The AppDomain where the LoggingEvent was generated.
        /// </para>
        /// </remarks>
        public string Domain
        {
            get { return mDomain; }
            set { mDomain = value; }
        }

        /// <summary>
        /// Gets or sets the identity for the current thread.
        /// </summary>
        /// <value>The identity for the current thread.</value>
        /// <remarks>
        /// <para>
        /// An identity is an arbitrary user defined string 
        /// associated with a thread. 
        /// </para>
        /// </remarks>
        public string Identity
        {
            get { return mIdentity; }
            set { mIdentity = value; }
        }

        /// <summary>
        /// Formatted text that ConsolePlusAlert shows as the main body of an alert; RenderedMessage
        /// is the separate raw message.
        /// </summary>
        public string LaidOutMessage
        {
            get { return mLaidOutMessage; }
            set { mLaidOutMessage = value; }
        }

        /// <summary>
        /// Unity object tied to the event. It is not used by the rendering helpers shown here.
        /// </summary>
        public UnityEngine.Object UnityContext
        {
            get { return mUnityContext; }
            set { mUnityContext = value; }
        }

        /// <summary>
        /// Level of the event; ConsolePlusAlert turns it into an alert only when it is Fatal or
        /// Error.
        /// </summary>
        public LevelIndices LevelIndex
        {
            get { return mLevelIndex; }
            set { mLevelIndex = value; }
        }

        /// <summary>
        /// Throws IndexOutOfRangeException if LevelIndex has a value outside 0 to 4.
        /// </summary>
        public string LevelDisplayName
        {
            get { return mLevelNames[(int) mLevelIndex]; }
        }

        #endregion Public Instance Properties

        private string mLaidOutMessage;
        private UnityEngine.Object mUnityContext;
        private LevelIndices mLevelIndex;
        private string mLoggerName;
        private string mRenderedMessage;
        private string mThreadName;
        private DateTime mTimeStamp;
        private long mTimeStamp_ms;
        private LocationInfo mLocationInformation;
        private Exception mExceptionObject;
        private string mUserName;
        private string mDomain;
        private string mIdentity;
    }
}
