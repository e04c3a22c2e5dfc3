/*
 * Adds a nested listener to the allalor log system on Start and removes it on OnDestroy, so its
 * lifetime follows this component. The listener passes each message to the Snowstorm console log
 * under a mapped level.
 */
using UnityEngine;

using allalor.common.log;

public class SnowstormLogListener : MonoBehaviour
{
	public LogLevel m_LogLevel;


	void Start()
	{
		allalor.common.log.Log.AddListener<ProjectLogListener>();
		// Only debug environments use the inspector's m_LogLevel; elsewhere the threshold is
		// IMPORTANT.
		if (EnvironmentUtil.IsDebugEnvironment) {
			allalor.common.log.Log.Level = m_LogLevel;
		} else {
			allalor.common.log.Log.Level = LogLevel.IMPORTANT;
		}
	}

	void OnDestroy()
	{
		allalor.common.log.Log.RemoveListener<ProjectLogListener>();
	}

	public class ProjectLogListener : allalor.common.log.listeners.LogListener
	{
		private ConsoleLog mConsoleLog;

		//------------------------------
		// CONSTRUCTORS
		//------------------------------

		public ProjectLogListener() : base()
		{
			// The console log is fetched once and reused for every message.
			mConsoleLog = Logger.GetConsoleLog(ELogCategory.Snowstorm);
		}


		//______________________________
		// INHERITED
		//______________________________

		public override void Write( string message, LogLevel level )
		{
			// DEBUG, INIT and VERBOSE share one output level; unlisted levels are dropped.
			switch (level)
			{
				case LogLevel.DEBUG:
				case LogLevel.INIT:
				case LogLevel.VERBOSE:
					mConsoleLog.Log(message, ELogLevel.Debug); break;
				case LogLevel.WARNING:
					mConsoleLog.Log(message, ELogLevel.Warning); break;
				case LogLevel.IMPORTANT:
					mConsoleLog.Log(message, ELogLevel.Info); break;
				case LogLevel.ERROR:
					mConsoleLog.Log(message, ELogLevel.Error); break;
			}
		}
	}
}
