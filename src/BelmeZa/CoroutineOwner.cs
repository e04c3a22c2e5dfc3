/*
 * Files each CoroutineEx wrapper under the MonoBehaviour that declared it. Wrappers deregister
 * here in CleanUp, and all of one behaviour's wrappers can be stopped together. Each behaviour's
 * list comes from a pool and goes back once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	// This will take control of all the CoroutineExBase's.
	public class CoroutineOwner : MonoBehaviour
	{
		private readonly ObjectPool<List<CoroutineExBase>> m_ListsPool = new ObjectPool<List<CoroutineExBase>>(
			10, () => new List<CoroutineExBase>(8));

		private Dictionary<MonoBehaviour, List<CoroutineExBase>> m_CoroutinesDirectory = new Dictionary<MonoBehaviour, List<CoroutineExBase>>();

		private void Awake()
		{
			// Keeps the shared owner's object out of the hierarchy window.
			gameObject.hideFlags |= HideFlags.HideInHierarchy;
		}

		private static void CopyElements(List<CoroutineExBase> aSourceList, List<CoroutineExBase> aDestinationList)
		{
			aDestinationList.Clear();
			if (aDestinationList.Capacity < aSourceList.Count)
			{
				aDestinationList.Capacity = aSourceList.Count;
			}
			aDestinationList.AddRange(aSourceList);
		}

		public void AddCoroutine(MonoBehaviour aDeclaringMonoBehaviour, CoroutineExBase aCoroutine)
		{
			if (!m_CoroutinesDirectory.ContainsKey(aDeclaringMonoBehaviour))
			{
				List<CoroutineExBase> lNewList = m_ListsPool.Take();
				// Clearing guards against a pooled list that still holds entries.
				lNewList.Clear();
				m_CoroutinesDirectory.Add(aDeclaringMonoBehaviour, lNewList);
			}
			m_CoroutinesDirectory[aDeclaringMonoBehaviour].Add(aCoroutine);
		}

		public bool RemoveCoroutine(MonoBehaviour aDeclaringMonoBehaviour, CoroutineExBase aCoroutine)
		{
			if (m_CoroutinesDirectory.ContainsKey(aDeclaringMonoBehaviour))
			{
				var lList = m_CoroutinesDirectory[aDeclaringMonoBehaviour];
				bool lResult = lList.Remove(aCoroutine);

				// Dropping the key once the list is empty returns the list to the pool, so
				// ContainsKey means the behaviour still has wrappers.
				if (lList.Count <= 0)
				{
					m_CoroutinesDirectory.Remove(aDeclaringMonoBehaviour);
					m_ListsPool.Put(lList);
				}

				return lResult;
			}

			return false;
		}

		public void StopAllCoroutines(MonoBehaviour aDeclaringMonoBehaviour)
		{
			if (m_CoroutinesDirectory.ContainsKey(aDeclaringMonoBehaviour))
			{
				var lCopyList = m_ListsPool.Take();

				try
				{
					// Iterates a copy because the wrappers later remove themselves from the
					// original list through RemoveCoroutine.
					CopyElements(m_CoroutinesDirectory[aDeclaringMonoBehaviour], lCopyList);

					foreach (CoroutineExBase lCoroutine in lCopyList)
					{
						// Stop only marks each wrapper Finished; each one runs its callback and
						// deregisters on its next step.
						lCoroutine.Stop();
					}
				}
				finally
				{
					// The copy goes back to the pool empty even if a Stop throws.
					lCopyList.Clear();
					m_ListsPool.Put(lCopyList);
				}
			}
		}
	}
}
