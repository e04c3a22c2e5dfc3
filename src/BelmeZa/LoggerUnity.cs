/*
 * Implements the logger on Unity's Debug console. Each one-argument method forwards to its
 * two-argument form with a null context object, and only that form calls Debug.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace BelmeZa {
    using Debug = UnityEngine.Debug;
    public class LoggerUnity : ILogger
	{
		public LoggerUnity()
		{
		}			
		
		public void Log(string aMessage)
		{
			Log(aMessage, null);
		}
		
		public void Log(string aMessage, UnityEngine.Object aObject)
		{
			Debug.Log(aMessage, aObject);
		}
		
		public void Info(string aMessage)
		{
			Info(aMessage, null);
		}
		
		public void Info(string aMessage, UnityEngine.Object aObject)
		{
			// Unity has no separate info channel, so Info logs at the same level as Log.
			Debug.Log(aMessage, aObject);
		}
		
		public void Warn(string aMessage)
		{
			Warn(aMessage, null);
		}
		
		public void Warn(string aMessage, UnityEngine.Object aObject)
		{
			Debug.LogWarning(aMessage, aObject);
		}
		
		public void Error(string aMessage)
		{
			Error(aMessage, null);
		}
		
		public void Error(string aMessage, UnityEngine.Object aObject)
		{
			Debug.LogError(aMessage, aObject);
		}
		
		public void Fatal(string aMessage)
		{
			Fatal(aMessage, null);
		}
		
		public void Fatal(string aMessage, UnityEngine.Object aObject)
		{
			// Fatal maps onto Debug.LogError, so in the console it looks the same as Error.
			Debug.LogError(aMessage, aObject);
		}			
	}
}
