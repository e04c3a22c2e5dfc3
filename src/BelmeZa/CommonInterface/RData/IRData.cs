/*
 * Reference to a game asset by path, name and GUID, with its type and loaded target, loading
 * through a Unity coroutine and tagged with its value type.
 */
using UnityEngine;
using System;




namespace BelmeZa.CommonInterface.RData 
{
	public interface IRData 
	{
	
		string path { get; }

		string name { get; }
	
		string GUID { get; }
		
		bool IsLoaded { get; }

		bool IsAvailable { get; }

		Type type { get; }
	
		UnityEngine.Object target { get; }
	
		Coroutine Load();
	
		void Dispose();

		string ResourcesName { get; }

        RDataValueType RDataValueType { get; }
 	}
}
