/*
 * Runs IEnumerator routines through Unity coroutines and tracks how they end. Coroutine<T> steps a
 * routine itself, keeping the last yielded value of type T and any exception thrown. CoroutineEx
 * and CoroutineEx<TReturnValue> register with one shared hidden CoroutineOwner under the declaring
 * MonoBehaviour and run their InternalRoutine there. Each frame they act on State: Running steps
 * the routine, Paused yields null, Finished calls the finish callback then CleanUp, and Dead only
 * cleans up. State reads Paused while the declaring object is inactive and Finished once it is
 * destroyed, so a routine stops with its declaring behaviour.
 */
using System.Collections;

using UnityEngine;
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
	/// <summary>
	/// Coroutine.
	/// </summary>
	public class Coroutine<T>
	{
		public Coroutine coroutine;

		/// <summary>
		/// Becomes true when the routine ends or throws; Value is final only after that.
		/// </summary>
		public bool isDone = false;

		T returnVal;

		System.Exception e;

		public T Value
		{
			get
			{
				// An exception caught while stepping is rethrown here, so reading Value surfaces
				// the routine's failure and not a default value.
				if (e != null) throw e;
				return returnVal;
			}
		}

		public IEnumerator InternalRoutine(IEnumerator coroutine)
		{
			while (true)
			{
				try
				{
					// MoveNext is wrapped so that an exception ends this wrapper and is kept for
					// Value instead of leaving the enumerator.
					if (!coroutine.MoveNext())
					{
						isDone = true;
						break;
					}
				}
				catch (System.Exception e)
				{
					this.e = e;
					isDone = true;
					break;
				}

				var cur = coroutine.Current;

				if (cur != null)
				{
					var curType = cur.GetType();

					// Only values of T, or of types that IsSubclassOfExt accepts, are kept. For T
					// = int, yielding 5 and then a WaitForSeconds leaves returnVal at 5.
					if (curType == typeof(T) || curType.IsSubclassOfExt(typeof(T)))
					{
						returnVal = (T)cur;
					}
				}
				// Every value, typed or not, is passed on so Unity still honours waits and nested
				// coroutines.
				yield return coroutine.Current;
			}
		}
	}

	/// <summary>
	/// Version of Coroutine which calls a method when it's finished or stopped.
	/// </summary>
	public class CoroutineEx : CoroutineExBase
	{
		/// <summary>
		/// Receives Exception, which is null after a normal finish or a Stop.
		/// </summary>
		private System.Action<System.Exception> m_OnFinished;

		private CoroutineEx()
		{
		}

		private void CallBackOnFinished()
		{
			if (m_OnFinished != null)
			{
				m_OnFinished(Exception);
			}
		}

		/// <summary>
		/// Decides what to do each frame from State. Setting Finished and then using continue lets
		/// the callback and the cleanup run in the same frame the routine ends.
		/// </summary>
		private IEnumerator InternalRoutine(IEnumerator aCoroutine)
		{
			while (true)
			{
				switch (State)
				{
					case CoroutineExState.Paused:
					{
						// While paused, including while the declaring object is inactive, the
						// wrapped routine is not stepped and one frame passes.
						yield return null;
						break;
					}
					case CoroutineExState.Finished:
					{
						CallBackOnFinished();
						CleanUp();
						yield break;
					}
					case CoroutineExState.Dead:
					{
						CleanUp();
						yield break;
					}
					case CoroutineExState.Running:
					{
						try
						{
							// A destroyed declaring behaviour compares equal to null in Unity, so
							// the routine ends without another step.
							if (m_DeclaringMonoBehaviour == null || !aCoroutine.MoveNext())
							{
								State = CoroutineExState.Finished;
								continue;
							}
						}
						catch (System.Exception ex)
						{
							m_Exception = ex;
							State = CoroutineExState.Finished;
							continue;
						}
						yield return aCoroutine.Current;
						break;
					}
					default:
						{
							Debug.LogError("CoroutineEx in unknown state!");
							CleanUp();
							yield break;
						}
				}
			}
		}

		protected override void CleanUp()
		{
			m_OnFinished = null;

			base.CleanUp();
		}

		/// <summary>
		/// Starts the coroutine you passed in. The Coroutine gets started from aDeclaringMonoBehaviour. It's only guaranteed to exist as long as aDeclaringMonoBehaviour exists.
		/// </summary>
		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine, System.Action<System.Exception> aOnFinished, out CoroutineEx aCoroutineEx)
		{
			// The declaring behaviour is the key the owner files this wrapper under, and State
			// depends on it.
			if (aDeclaringMonoBehaviour == null)
			{
				throw new System.ArgumentNullException("aDeclaringMonoBehaviour");
			}

			// This overload registers with the owner through AddCoroutine, so
			// StopAllCoroutines reaches these instances.
			aCoroutineEx = new CoroutineEx
				{
					m_DeclaringMonoBehaviour = aDeclaringMonoBehaviour,
					m_OnFinished = aOnFinished,
					State = CoroutineExState.Running
				};

			CoroutineOwner lPersistentCoroutineOwner = PersistentCoroutineOwner;

			lPersistentCoroutineOwner.AddCoroutine(aDeclaringMonoBehaviour, aCoroutineEx);

			// This will handle some bookkeeping and cleanup after the underlying coroutine is finished/stopped.
			aCoroutineEx.m_Coroutine = lPersistentCoroutineOwner.StartCoroutine(aCoroutineEx.InternalRoutine(aRoutine));

			// Returning the Unity Coroutine lets a caller yield on it to wait for the whole
			// wrapped routine.
			return aCoroutineEx.Coroutine;
		}

		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine)
		{
			CoroutineEx dummy;
			return Start(aDeclaringMonoBehaviour, aRoutine, null, out dummy);
		}

		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine, out CoroutineEx aCoroutineEx)
		{
			return Start(aDeclaringMonoBehaviour, aRoutine, null, out aCoroutineEx);
		}

		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine, System.Action<System.Exception> aOnFinished)
		{
			CoroutineEx dummy;
			return Start(aDeclaringMonoBehaviour, aRoutine, aOnFinished, out dummy);
		}
	}

	/// <summary>
	/// Version of CoroutineEx which also can return some data. Two versions of a callback for this.
	/// </summary>
	public class CoroutineEx<TReturnValue> : CoroutineExBase
	{
		/// <summary>
		/// Receives every collected value and the exception once the routine finishes or is
		/// stopped.
		/// </summary>
		private System.Action<System.Collections.Generic.IEnumerable<TReturnValue>, System.Exception> m_OnFinished;

		private System.Action<TReturnValue> m_OnReturnValue;

		/// <summary>
		/// Values are kept in yield order, and CleanUp leaves them, so ReturnedValues can still be
		/// read after finishing.
		/// </summary>
		private readonly System.Collections.Generic.LinkedList<TReturnValue> m_ReturnValues = new System.Collections.Generic.LinkedList<TReturnValue>();

		private CoroutineEx()
		{
		}

		public System.Collections.Generic.IEnumerable<TReturnValue> ReturnedValues
		{
			get { return m_ReturnValues; }
		}

		private void CallBackOnFinished()
		{
			if (m_OnFinished != null)
			{
				m_OnFinished(ReturnedValues, Exception);
			}
		}

		private void CallBackOnReturnValue(TReturnValue aVal)
		{
			if (m_OnReturnValue != null)
			{
				m_OnReturnValue(aVal);
			}
		}

		private IEnumerator InternalRoutine(IEnumerator aCoroutine)
		{
			System.Type lMyType = typeof(TReturnValue);
			// Cleared when the routine first runs, which happens inside StartCoroutine before
			// Start returns.
			m_ReturnValues.Clear();

			while (true)
			{
				switch (State)
				{
					case CoroutineExState.Paused:
					{
						yield return null;
						break;
					}
					case CoroutineExState.Finished:
					{
						CallBackOnFinished();
						CleanUp();
						yield break;
					}
					case CoroutineExState.Dead:
					{
						CleanUp();
						yield break;
					}
					case CoroutineExState.Running:
					{
						try
						{
							if (m_DeclaringMonoBehaviour == null || !aCoroutine.MoveNext())
							{
								State = CoroutineExState.Finished;
								continue;
							}
						}
						catch (System.Exception ex)
						{
							m_Exception = ex;
							State = CoroutineExState.Finished;
							continue;
						}

						object lCurrent = aCoroutine.Current;

						if (lCurrent != null)
						{
							System.Type lCurrentType = lCurrent.GetType();

							// For TReturnValue = string, yielding "a", null and "b" stores "a" and
							// "b" and calls the value callback twice; null and other types are
							// only forwarded.
							if (lCurrentType == lMyType || lCurrentType.IsSubclassOfExt(lMyType))
							{
								TReturnValue lRet = (TReturnValue)lCurrent;
								m_ReturnValues.AddLast(lRet);
								CallBackOnReturnValue(lRet);
							}
						}

						yield return aCoroutine.Current;
						break;
					}
					default:
					{
						Debug.LogError("CoroutineEx in unknown state!");
						CleanUp();
						yield break;
					}
				}
			}
		}

		protected override void CleanUp()
		{
			m_OnReturnValue = null;
			m_OnFinished = null;

			base.CleanUp();
		}

		/// <summary>
		/// Starts the coroutine you passed in. The Coroutine gets started from aDeclaringMonoBehaviour. It's only guaranteed to exist as long as aDeclaringMonoBehaviour exists.
		/// </summary>
		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine, System.Action<TReturnValue> aOnReturnValue, System.Action<System.Collections.Generic.IEnumerable<TReturnValue>, System.Exception> aOnFinished, out CoroutineEx<TReturnValue> aCoroutineEx)
		{
			if (aDeclaringMonoBehaviour == null)
			{
				throw new System.ArgumentNullException("aDeclaringMonoBehaviour");
			}

			aCoroutineEx = new CoroutineEx<TReturnValue>
			{
				m_DeclaringMonoBehaviour = aDeclaringMonoBehaviour,
				m_OnReturnValue = aOnReturnValue,
				m_OnFinished = aOnFinished,
				State = CoroutineExState.Running,
			};

			CoroutineOwner lPersistentCoroutineOwner = PersistentCoroutineOwner;

			lPersistentCoroutineOwner.AddCoroutine(aDeclaringMonoBehaviour, aCoroutineEx);

			// This will handle some bookkeeping and cleanup after the underlying coroutine is finished/stopped.
			aCoroutineEx.m_Coroutine = lPersistentCoroutineOwner.StartCoroutine(aCoroutineEx.InternalRoutine(aRoutine));

			return aCoroutineEx.Coroutine;
		}

		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine)
		{
			CoroutineEx<TReturnValue> dummy;
			return Start(aDeclaringMonoBehaviour, aRoutine, null, (System.Action<System.Collections.Generic.IEnumerable<TReturnValue>, System.Exception>)null, out dummy);
		}

		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine, out CoroutineEx<TReturnValue> aCoroutineEx)
		{
			return Start(aDeclaringMonoBehaviour, aRoutine, null, (System.Action<System.Collections.Generic.IEnumerable<TReturnValue>, System.Exception>)null, out aCoroutineEx);
		}

		public static Coroutine Start(MonoBehaviour aDeclaringMonoBehaviour, IEnumerator aRoutine, System.Action<TReturnValue> aOnReturnValue, System.Action<System.Collections.Generic.IEnumerable<TReturnValue>, System.Exception> aOnFinished)
		{
			CoroutineEx<TReturnValue> dummy;
			return Start(aDeclaringMonoBehaviour, aRoutine, aOnReturnValue, aOnFinished, out dummy);
		}
	}

	public abstract class CoroutineExBase
	{
		/// <summary>
		/// Handle that Unity's StartCoroutine returned on the owner; CleanUp nulls it.
		/// </summary>
		internal Coroutine m_Coroutine;

		internal MonoBehaviour m_DeclaringMonoBehaviour;

		internal System.Exception m_Exception;

		/// <summary>
		/// Raw state set by Start, Stop, Pause, Resume and Kill. Read it through State, which also
		/// takes the declaring object's condition into account.
		/// </summary>
		private CoroutineExState m_State;

		private static CoroutineOwner s_PersistentCoroutineOwner;

		protected CoroutineExBase()
		{
		}

		public CoroutineExState State
		{
			get
			{
				// Once the declaring behaviour is destroyed, or nulled by CleanUp, the state
				// always reads Finished, whatever m_State holds.
				if (m_DeclaringMonoBehaviour != null)
				{
					// An inactive object shows Paused only in place of Running, so Stop or Kill
					// still take effect while it is inactive.
					if (m_DeclaringMonoBehaviour.gameObject.activeInHierarchy == false && m_State == CoroutineExState.Running)
					{
						return CoroutineExState.Paused;
					}
					return m_State;
				}

				return CoroutineExState.Finished;
			}

			protected set
			{
				m_State = value;
			}
		}

		public Coroutine Coroutine
		{
			get { return m_Coroutine; }
		}

		public System.Exception Exception
		{
			get { return m_Exception; }
		}

		protected static CoroutineOwner PersistentCoroutineOwner
		{
			get
			{
				if (s_PersistentCoroutineOwner == null)
				{
					// One hidden owner is shared by every wrapper type. If it is destroyed,
					// Unity's null check makes the next access build a new one.
					GameObject lGo = new GameObject("PersistentCoroutineOwner");
					s_PersistentCoroutineOwner = lGo.AddComponent<CoroutineOwner>();

					// DontDestroyOnLoad is allowed only in play mode, so in the editor the owner
					// stays an ordinary scene object.
					if (Application.isPlaying)
					{
						Object.DontDestroyOnLoad(lGo);
					}
				}

				return s_PersistentCoroutineOwner;
			}
		}

		/// <summary>
		/// Called after the coroutine was finished or stopped.
		/// </summary>
		protected virtual void CleanUp()
		{
			if (s_PersistentCoroutineOwner != null)
			{
				// Removing the entry lets the owner return its list to the pool when this was the
				// behaviour's last wrapper.
				s_PersistentCoroutineOwner.RemoveCoroutine(m_DeclaringMonoBehaviour, this);
			}

			m_Coroutine = null;
			m_DeclaringMonoBehaviour = null;
		}

		/// <summary>
		/// Stop this instance. This cannot be undone.
		/// </summary>
		public void Stop()
		{
			// Only marks the state; the callback and cleanup happen on the wrapper's next step on
			// the owner.
			State = CoroutineExState.Finished;
		}

		/// <summary>
		/// Pause this instance.
		/// </summary>
		public void Pause()
		{
			// Checks the raw state. A wrapper that reads Paused only because its object is
			// inactive gets paused explicitly here, and must then be resumed.
			if (m_State == CoroutineExState.Running)
				State = CoroutineExState.Paused;
		}

		/// <summary>
		/// Resume this instance.
		/// </summary>
		public void Resume()
		{
			if (m_State == CoroutineExState.Paused)
				State = CoroutineExState.Running;
		}

		/// <summary>
		/// Kill this instance. Nearly the same as Stop, but it won't call the callback function.
		/// </summary>
		public void Kill()
		{
			// Dead skips the finish callback, and the wrapped routine gets no further steps.
			State = CoroutineExState.Dead;
		}
	}
}
