/*
 * Keeps no free instances. Each selection creates a new instance, and releasing a tracked instance
 * destroys it. Only in-use instances are tracked, in m_UsedInstances.
 */
using System.Collections.Generic;

using BelmeZa;

using UnityEngine;

using Object = UnityEngine.Object;

public class DebugPool : PoolSkeleton
{
	List < GameObject > m_UsedInstances;

	/// <inheritdoc />
	public DebugPool() :
		base()
	{
	}

	/// <inheritdoc />
	public override bool IsOwner(GameObject aInstance)
	{
		return m_UsedInstances.Contains(aInstance);
	}

	/// <inheritdoc />
	public override void RetreiveAllInstances()
	{
		while (m_UsedInstances.Count > 0)
			ReleaseInstance(m_UsedInstances[m_UsedInstances.Count - 1]);
	}

	/// <inheritdoc />
	protected override void ClearStorage()
	{
		foreach (GameObject usedInstance in m_UsedInstances)
			Object.Destroy(usedInstance);
		m_UsedInstances.Clear();
	}

	/// <inheritdoc />
	protected override void FinalizePoolStorageContainers()
	{
		m_UsedInstances = null;
	}

	/// <inheritdoc />
	protected override void CreatePoolStorageContainers()
	{
		m_UsedInstances = new List < GameObject >(StartQuantity);
	}

	/// <inheritdoc />
	protected override void Store(GameObject aInstance)
	{
		// Untracked instances are ignored. Tracked ones leave the list and are destroyed instead
		// of kept for reuse.
		if (m_UsedInstances.Contains(aInstance))
		{
			m_UsedInstances.Remove(aInstance);
			Object.Destroy(aInstance);
		}
	}

	/// <inheritdoc />
	protected override void UnStore(GameObject aInstance)
	{
		m_UsedInstances.Add(aInstance);
	}

	/// <inheritdoc />
	protected override GameObject SelectInstance()
	{
		GameObject instance = CreatePooledInstance(string.Format("{0} (extra)", Prefab.name));

		return instance;
	}

	/// <inheritdoc />
	protected override bool IsAvailable(GameObject aInstance)
	{
		// Nothing is ever kept free, so no instance counts as available.
		return false;
	}
}
