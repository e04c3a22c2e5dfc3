using System;
using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// Game-wide messages by name (EMessengerMessage): senders Broadcast a name, with or without one
	/// argument, and every listener added under that name with the same signature is called.
	/// </summary>
	public static class Messenger
	{
		private static readonly Dictionary<string, List<Delegate>> sListeners = new Dictionary<string, List<Delegate>>();

		public static void AddListener(string aMessage, Action aListener)
		{
			Add(aMessage, aListener);
		}

		public static void AddListener<T>(string aMessage, Action<T> aListener)
		{
			Add(aMessage, aListener);
		}

		public static void RemoveListener(string aMessage, Action aListener)
		{
			Remove(aMessage, aListener);
		}

		public static void RemoveListener<T>(string aMessage, Action<T> aListener)
		{
			Remove(aMessage, aListener);
		}

		/// <summary>
		/// Calls the listeners without argument; listeners that wait for an argument are skipped.
		/// </summary>
		public static void Broadcast(string aMessage)
		{
			List<Delegate> lListeners;
			if (sListeners.TryGetValue(aMessage, out lListeners))
			{
				// A copy, so listeners may add or remove listeners while being called.
				foreach (Delegate lListener in lListeners.ToArray())
				{
					Action lAction = lListener as Action;
					if (lAction != null)
					{
						lAction();
					}
				}
			}
		}

		/// <summary>
		/// Calls the listeners that take a T with aArg; listeners without argument are called too.
		/// </summary>
		public static void Broadcast<T>(string aMessage, T aArg)
		{
			List<Delegate> lListeners;
			if (sListeners.TryGetValue(aMessage, out lListeners))
			{
				// A copy, so listeners may add or remove listeners while being called.
				foreach (Delegate lListener in lListeners.ToArray())
				{
					Action<T> lAction = lListener as Action<T>;
					if (lAction != null)
					{
						lAction(aArg);
					}
					else if (lListener is Action)
					{
						((Action)lListener)();
					}
				}
			}
		}

		private static void Add(string aMessage, Delegate aListener)
		{
			List<Delegate> lListeners;
			if (!sListeners.TryGetValue(aMessage, out lListeners))
			{
				lListeners = new List<Delegate>();
				sListeners[aMessage] = lListeners;
			}
			lListeners.Add(aListener);
		}

		/// <summary>
		/// Removes one registration equal to aListener (same method, target and signature).
		/// </summary>
		private static void Remove(string aMessage, Delegate aListener)
		{
			List<Delegate> lListeners;
			if (sListeners.TryGetValue(aMessage, out lListeners))
			{
				lListeners.Remove(aListener);
				if (lListeners.Count == 0)
				{
					sListeners.Remove(aMessage);
				}
			}
		}
	}
}
