using System.Collections.Generic;

using BelmeZa.Extension.Unity;

using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Holds the named pool groups of the game, each on its own child object.
	/// </summary>
	public partial class PoolManager : MonoSingleton<PoolManager>
	{
		#region Member variables

		private readonly Dictionary<string, PoolGroup> m_PoolGroups = new Dictionary<string, PoolGroup>();

		#endregion

		#region Member functions

		/// <summary>
		/// Returns the group with that name, creating it on first use.
		/// </summary>
		public PoolGroup GetPoolGroup(string aName)
		{
			PoolGroup lGroup;
			if (m_PoolGroups.TryGetValue(aName, out lGroup) && lGroup != null)
			{
				return lGroup;
			}

			GameObject lGroupObject = new GameObject(aName);
			lGroupObject.transform.ChangeParentExt(transform, true);
			lGroup = lGroupObject.AddComponent<PoolGroup>();
			lGroup.Init(aName);
			m_PoolGroups[aName] = lGroup;
			return lGroup;
		}

		/// <summary>
		/// Removes the group's pools with their instances and destroys the group.
		/// </summary>
		public void DestroyPoolGroup(PoolGroup aPoolGroup)
		{
			if (aPoolGroup == null)
			{
				return;
			}

			m_PoolGroups.Remove(aPoolGroup.Name);
			aPoolGroup.RemoveAllPools();
			Destroy(aPoolGroup.gameObject);
		}

		#endregion
	}
}
