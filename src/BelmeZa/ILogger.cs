/*
 * Logging contract with five levels: Log, Info, Warn, Error and Fatal. Each level takes a message
 * alone or a message with a Unity object for context.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace BelmeZa {
    public interface ILogger
	{						
		void Log(string aMessage);
		
		void Log(string aMessage, UnityEngine.Object aObject);
		
		void Info(string aMessage);
		
		void Info(string aMessage, UnityEngine.Object aObject);
		
		void Warn(string aMessage);
		
		void Warn(string aMessage, UnityEngine.Object aObject);
		
		void Error(string aMessage);
		
		void Error(string aMessage, UnityEngine.Object Object);
		
		/// <summary>
		/// Fatal is a level of its own, apart from Error, and implementations choose how to report
		/// it.
		/// </summary>
		void Fatal(string aMessage);
		
		void Fatal(string aMessage, UnityEngine.Object aObject);			
	}
}
