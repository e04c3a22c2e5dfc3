using UnityEngine;

using System.Collections;

namespace BelmeZa
{
	/// <summary>
	/// Runs routines on a hidden, persistent object. A routine ends quietly once routineValidator
	/// is destroyed, but it does not pause when the validator is inactive.
	/// </summary>
	class CoroutineManager : MonoBehaviour
	{
		private static CoroutineManager m_instance;

		/// <summary>
		/// Runs a coroutine tied to the game and not immediately to a specific MonoBehaviour.
		/// </summary>
		/// <param name="routineValidator">The MonoBehaviour on wich the routine will run if it is still available</param>
		/// <param name="coroutine">The actual coroutine</param>
		internal static Coroutine StartCoroutine(MonoBehaviour routineValidator, IEnumerator coroutine)
		{
			if (m_instance == null)
			{
				// HideAndDontSave keeps the helper object out of the hierarchy and out of saved
				// scenes.
				GameObject go = new GameObject("PlayerRoutine");
				go.hideFlags = HideFlags.HideAndDontSave;

				if (Application.isPlaying)
				{
					UnityEngine.Object.DontDestroyOnLoad(go);
				}
				
				m_instance = go.AddComponent<CoroutineManager>();
			}

			return m_instance.StartCoroutine(InternalRoutine(routineValidator, coroutine));
		}

		private static IEnumerator InternalRoutine(MonoBehaviour routineValidator, IEnumerator coroutine)
		{
			while (true)
			{ 
				if (routineValidator == null || !coroutine.MoveNext())
				{
					break;
				}
				
				yield return coroutine.Current;
			}
		}
	}
}
