using System.Collections;

using UnityEngine;

namespace BelmeZa
{
	public static class CoroutineExtension
	{
		/// <summary>
		/// Starts a routine whose last yielded T is read back through Value once it has finished.
		/// </summary>
		public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			Coroutine<T> lCoroutine = new Coroutine<T>();
			lCoroutine.coroutine = aOwner.StartCoroutine(lCoroutine.InternalRoutine(aRoutine));
			return lCoroutine;
		}
	}
}
