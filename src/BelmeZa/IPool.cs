using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// A pool of GameObject instances of one prefab, as a PoolGroup holds them (one pool per id).
	/// </summary>
	public interface IPool
	{
		bool IsLoaded { get; }

		void Init(GameObject aPrefab, int aStartQuantity, IPoolOption aPoolOption);

		void Init(RData aPrefab, int aStartQuantity, IPoolOption aPoolOption);

		/// <summary>
		/// Creates the start quantity of instances, a few per frame; the returned routine ends when
		/// the pool is loaded (null when it already is).
		/// </summary>
		Coroutine Load();

		GameObject GetInstance(bool aResetTransformValues, Transform aParent);

		GameObject GetInstance(Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent);

		void ReleaseInstance(GameObject aInstance);

		void RetreiveAllInstances();

		void Clear();

		bool IsOwner(GameObject aInstance);

		bool HasSameOption(IPoolOption aPoolOption);
	}
}
