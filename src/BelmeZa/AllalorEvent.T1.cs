/*
 * Keeps Action<T1> handlers inside a value type. The + and - operators go through a private event
 * whose accessors ignore null handlers and skip duplicates under a lock. Invoke calls every stored
 * handler with the one argument, and Clear drops them all. Because each operator works on a copy,
 * the caller keeps only the value it assigns back.
 */
using System;

namespace BelmeZa
{
	/// <summary>
	/// Generic form of AllalorEvent with the same rules: no duplicate handlers, null handlers
	/// ignored, and because it is a struct "e += h" must store the returned copy.
	/// </summary>
	public struct AllalorEvent<T1>
	{
		private Action<T1> m_Delegate;

		private Object m_DelegateLock;

		private Object DelegateLock
		{
			// The lock object is made on first use, so a default struct needs no setup before the
			// first add.
			get { return m_DelegateLock ?? (m_DelegateLock = new object()); }
		}

		private event Action<T1> Event
		{
			add
			{
				if (value == null)
				{
					return;
				}

				lock (DelegateLock)
				{
					if (m_Delegate != null)
					{
						foreach (System.Delegate del in m_Delegate.GetInvocationList())
						{
							// Delegate equality matches the same method on the same target, so a
							// handler already present is not added a second time.
							if(del == (System.Delegate)value)
							{
								return;
							}
						}
					}

					m_Delegate += value;
				}
			}

			remove
			{
				if(value == null)
				{
					return;
				}

				lock (DelegateLock)
				{
					if (m_Delegate != null)
					{
						foreach (System.Delegate del in m_Delegate.GetInvocationList())
						{
							if(del == (System.Delegate)value)
							{
								m_Delegate -= value;
								return;
							}
						}
					}
				}
			}
		}

		public void Invoke(T1 aArg1)
		{
			// With no handlers the field is null and Invoke does nothing.
			if (m_Delegate != null)
			{
				m_Delegate(aArg1);
			}
		}

		public void Clear()
		{
			lock (DelegateLock)
			{
				m_Delegate = null;
			}
		}

		public static AllalorEvent<T1> operator +(AllalorEvent<T1> aLhs, Action<T1> aRhs)
		{
			aLhs.Event += aRhs;
			return aLhs;
		}

		public static AllalorEvent<T1> operator -(AllalorEvent<T1> aLhs, Action<T1> aRhs)
		{
			aLhs.Event -= aRhs;
			return aLhs;
		}
	}
}
