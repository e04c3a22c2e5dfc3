/*
 * Acts as a static hub between log producers and listeners: each published event is kept in a
 * bounded queue and forwarded to subscribed callbacks. Logger creation events go to a separate set
 * of subscribers. Logger names are fetched on demand through a callback that another part of the
 * program assigns; without it, the name list is null.
 */
using UnityEngine;
namespace BelmeZa
{
	using System;
	using System.Collections.Generic;

	public static class Log4NetListener
	{
		private const int MAX_HISTORY_SIZE = 1024;

		private static readonly Queue<ConsolePlusEvent> mHistory = new Queue<ConsolePlusEvent>(MAX_HISTORY_SIZE);

		// Delegate and events use for raising logging on new logging events
		private static event Action<object, ConsolePlusEvent> LoggingEventNotififations;

		public static Func<object, IList<string>> OnGetLoggerNames;
		
		public static void PublishLoggingEvent(object aSender, ConsolePlusEvent aLoggingEvent)
		{
			// Drops the oldest event first so the history never exceeds 1024 entries; for example,
			// the 1025th event evicts the first.
			if( mHistory.Count >= MAX_HISTORY_SIZE )
			{
				mHistory.Dequeue();
			}
			mHistory.Enqueue ( aLoggingEvent ); 
			
			// And bubble to interested parties....
			if (LoggingEventNotififations != null)
				LoggingEventNotififations(aSender,aLoggingEvent);
		}
		
		public static void SubscribeToLoggingEvents(Action<object,ConsolePlusEvent> aCallback)
		{
			LoggingEventNotififations += aCallback;
		}
		
		public static void UnsubscribeFromLoggingEvents(Action<object,ConsolePlusEvent> aCallback)
		{
			LoggingEventNotififations -= aCallback;
		}

		/// <summary>
		/// Returns an array copy, so later publishes or clears don't change what the caller holds.
		/// </summary>
		public static ICollection<ConsolePlusEvent> GetHistory() => mHistory.ToArray();

		public static void ClearHistory()
		{
			mHistory.Clear();
		}

		// Delegate and events use for sending notifications when the logging tree hierarchy changes
		private static event Action<object,string> LoggerCreationEventNotififations;
		
		public static void PublishLoggerCreationEvent(object aSender, string aLoggerName)
		{
			if (LoggerCreationEventNotififations != null)
				LoggerCreationEventNotififations(aSender,aLoggerName);
		}
		
		public static void SubscribeToLoggerHierarchyChanges(Action<object,string> aCallback)
		{
			LoggerCreationEventNotififations += aCallback;
		}
		
		public static void UnsubscribeFromLoggerHierarchyChanges(Action<object,string> aCallback)
		{
			LoggerCreationEventNotififations -= aCallback;
		}

		public static IList<string> GetCurrentLoggerNames()
		{
			IList<string> result = null;

			if (OnGetLoggerNames != null)
			{
				// Passes null as the sender; the method returns null when no provider is set.
				result = OnGetLoggerNames(null);
			}

			return result;
		}
	}

	
}
