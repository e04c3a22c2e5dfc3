/*
 * Same handler store as the generic form, but for the parameterless Action. Add skips null and
 * already registered handlers, remove acts only on a handler found in the invocation list, Invoke
 * calls the combined delegate, and Clear drops everything under the lock.
 */
using System;

namespace BelmeZa
{
	public struct AllalorEvent
	{
		private Action m_Delegate;

		private Object m_DelegateLock;

		private Object DelegateLock
		{
			get { return m_DelegateLock ?? (m_DelegateLock = new object()); }
		}

		private event Action Event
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
								// Because removal happens inside the search, a handler that was
								// never added leaves the delegate untouched.
								m_Delegate -= value;
								return;
							}
						}
					}
				}
			}
		}

		public void Invoke()
		{
			if (m_Delegate != null)
			{
				m_Delegate();
			}
		}

		public void Clear()
		{
			lock (DelegateLock)
			{
				m_Delegate = null;
			}
		}

		public static AllalorEvent operator +(AllalorEvent aLhs, Action aRhs)
		{
			aLhs.Event += aRhs;
			return aLhs;
		}

		public static AllalorEvent operator -(AllalorEvent aLhs, Action aRhs)
		{
			aLhs.Event -= aRhs;
			return aLhs;
		}
	}
}
