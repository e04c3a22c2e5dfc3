using System;
using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// General C# extention methods.
	/// </summary>
	public static class CSharpExtention
	{
		/// <summary>
		/// Destroys and clears the elements in the list.
		/// </summary>
		public static void Destroy<T>(this List<T> aList) where T : class, IDestroyable
		{
			if (aList == null)
			{
				return;
			}

			// Walks backwards so RemoveAt does not shift the items still to be visited. Null
			// entries are removed without being destroyed.
			for (int i = aList.Count - 1; i >= 0; --i)
			{
				if(aList[i] != null)
				{
					aList[i].Destroy();
				}
				aList[i] = null;
				aList.RemoveAt(i);
			}
		}

		/// <summary>
		/// Destroys and clears the elements in the list, passing each element to a function before it is destroyed.
		/// </summary>
		public static void Destroy<T>(this List<T> aList, Action<T> aAction) where T : class, IDestroyable
		{
			if (aList == null)
			{
				return;
			}

			// The action runs before Destroy, so it still sees a live element. It is skipped for
			// null entries.
			for (int i = aList.Count - 1; i >= 0; --i)
			{
				if(aList[i] != null)
				{
					aAction(aList[i]);

					aList[i].Destroy();
				}
				aList[i] = null;
				aList.RemoveAt(i);
			}
		}
	}
}
