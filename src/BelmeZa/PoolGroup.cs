using System;
using System.Collections;
using System.Collections.Generic;

using BelmeZa;
using BelmeZa.Extension.Unity;

using UnityEngine;

using IRData = BelmeZa.CommonInterface.RData.IRData;
using Object = UnityEngine.Object;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	public class PoolGroup : MonoBehaviour
	{
		#region Member variables
		
		private InternalLogWrapper m_Log;

		private Action<PoolGroup> m_Callback;
		
		private Dictionary<object, IPool> m_ObjectPools;
		
		private bool m_LoadIsRunning;
		
		private string m_Name;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of this group.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
		}

		#endregion
		
		#region Member functions

		/// <inheritdoc />
		private void Awake()
		{
			m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(PoolGroup), ""));
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <param name="aName">The name.</param>
		internal void Init(string aName)
		{
			m_Name = aName;
			m_Callback = null;
			m_ObjectPools = new Dictionary<object, IPool>();
		}

		/// <inheritdoc />
		private void OnDestroy()
		{
			m_Name = null;
			m_ObjectPools.Clear();
			m_ObjectPools = null;
			m_Callback = null;
		}

		/// <summary>
		/// Adds the pool of GameObjects.
		/// </summary>
		/// <param name="aOriginal">The original.</param>
		/// <param name="aPoolId">The pool identifier.</param>
		/// <param name="aStartQuantity">The start quantity.</param>
		/// <param name="aPoolOption">The pool option.</param>
		/// <returns>A pool of GameObjects based on the specified option.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// aOriginal
		/// or
		/// aPoolId
		/// </exception>
		public IPool AddPool(GameObject aOriginal, object aPoolId, int aStartQuantity = 10,
		                            IPoolOption aPoolOption = null)
		{
			// The == check uses Unity's null test, which also catches destroyed objects;
			// ReferenceEquals catches a true null reference.
			if (aOriginal == null || object.ReferenceEquals(aOriginal, null))
			{
				throw new ArgumentNullException("aOriginal");
			}

			// Returns null when a pool with this id and equal options already exists; Init is then
			// skipped and the caller receives null.
			IPool objectPool = InternalCreateAndAddPool(aPoolId, aStartQuantity, ref aPoolOption);
			if (objectPool != null)
			{
				objectPool.Init(aOriginal, aStartQuantity, aPoolOption);
			}

			return objectPool;
		}

		public IPool AddPool(RData aPrefab, int aStartQuantity = 10,
		                   IPoolOption aPoolOption = null)
		{
			if (RData.IsNullOrEmpty(aPrefab))
			{
				throw new ArgumentNullException("aPrefab");
			}

			// The prefab itself is the pool id, so lookups by RData must use an equal value.
			IPool objectPool = InternalCreateAndAddPool(aPrefab, aStartQuantity, ref aPoolOption);
			if (objectPool != null)
			{
				objectPool.Init(aPrefab, aStartQuantity, aPoolOption);
			}

			return objectPool;
		}

		public void RemovePool(object aPoolId)
		{
			if (aPoolId == null)
			{
				throw new ArgumentNullException("aPoolId");
			}

			IPool pool;
			if (!GetPool(aPoolId, out pool))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}

			// The pool is unregistered before it is cleared and its host GameObject destroyed, so
			// it can no longer be reached during teardown.
			m_ObjectPools.Remove(aPoolId);
			pool.Clear();
			Object.Destroy(((Component)pool).gameObject);
		}

		/// <summary>
		/// Determines whether a pool with the specified ID exists or not.
		/// </summary>
		/// <param name="aPoolId">Pool catalogue name.</param>
		/// <returns>True if a pool is found in the dictionary with the specified ID.</returns>
		public bool HasPool(object aPoolId)
		{
			return m_ObjectPools.ContainsKey(aPoolId);
		}

		/// <summary>
		/// Gets the object pool identified by its ID.
		/// </summary>
		/// <param name="aPoolId">ID used to obtain the pool.</param>
		/// <param name="aPool">The pool.</param>
		/// <returns>
		/// True is a pool with the specified ID was found.
		/// </returns>
		public bool GetPool(object aPoolId, out IPool aPool)
		{
			return m_ObjectPools.TryGetValue(aPoolId, out aPool);
		}


#region Loading

		/// <summary>
		/// Loads this instance and corresponding pool children (pre-instantiating gameobject children).
		/// <br />Use the IsLoaded property to check the load process is completed.
		/// <br />Use the Callback parameter to trigger a callback when load process completes.
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		public Coroutine Load(Action<PoolGroup> aCallback = null)
		{
			// A second concurrent load would overwrite the callback and start a duplicate
			// coroutine.
			if (m_LoadIsRunning)
			{
				throw new Exception("Load() is already running. You do not call Load() while it is running.");
			}

			// Already loaded: the callback runs immediately and no coroutine starts, so callers
			// get null instead of a Coroutine.
			if (IsLoaded)
			{
				if (aCallback != null)
				{
					aCallback.Invoke(this);
				}

				return null;
			}

			m_Callback = aCallback;
			m_LoadIsRunning = true;

			return StartCoroutine(LoadPools());
		}

		private IEnumerator LoadPools()
		{
			// Instantiate pool children for all pools
			foreach (KeyValuePair<object, IPool> entry in m_ObjectPools)
			{
				// Pools load one after another; the next starts only when the previous pool's load
				// finishes.
				yield return entry.Value.Load();
			}

			// Cleared before the callback so the callback may safely call Load again.
			m_LoadIsRunning = false;

			if (m_Callback != null)
			{
				m_Callback(this);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is loaded or not.
		/// </summary>
		/// <value>
		///   <c>true</c> if loaded; otherwise, <c>false</c>.
		/// </value>
		public bool IsLoaded
		{
			get
			{
				// A group with no pools counts as loaded.
				foreach (KeyValuePair<object, IPool> entry in m_ObjectPools)
				{
					if (!entry.Value.IsLoaded)
					{
						return false;
					}
				}

				return true;
			}
		}

#endregion

#region Getting Instances

		public GameObject GetInstance(object aPoolId, Transform aParent = null)
		{
			// Zero scale is passed through to the pool.
			return GetInstance(aPoolId, Vector3.zero, Quaternion.identity, Vector3.zero, aParent);
		}

		public GameObject GetInstance(object aPoolId, bool aResetTransformValues, Transform aParent = null)
		{
			IPool pool;
			if (!GetPool(aPoolId, out pool))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}

			return pool.GetInstance(aResetTransformValues, aParent);
		}

		public GameObject GetInstance(object aPoolId, Vector3 aPosition, Quaternion aRotation, Transform aParent = null)
		{
			return GetInstance(aPoolId, aPosition, aRotation, Vector3.zero, aParent);
		}

		public GameObject GetInstance(object aPoolId, Vector3 aPosition, Quaternion aRotation, Vector3 aScale,
		                              Transform aParent = null)
		{
			IPool pool;
			if (!GetPool(aPoolId, out pool))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}

			return pool.GetInstance(aPosition, aRotation, aScale, aParent);
		}

		/// <summary>
		/// Tries to return the GameObject identified by aInstance to the IPools that have the GameObject in its in-use list.
		/// If no GameObject is found, the method does nothing.
		/// </summary>
		/// <param name="aInstance">The instance.</param>
		public void ReleaseInstance(GameObject aInstance)
		{
			// Only the first pool claiming ownership receives the instance; an unowned instance is
			// silently ignored.
			foreach (KeyValuePair<object, IPool> entry in m_ObjectPools)
			{
				if (entry.Value.IsOwner(aInstance))
				{
					entry.Value.ReleaseInstance(aInstance);
					break;
				}
			}
		}

		/// <summary>
		/// Releases the instance with the specified identifier and instance.
		/// </summary>
		/// <param name="aPoolId">The pool identifier.</param>
		/// <param name="aInstance">The instance.</param>
		/// <exception cref="System.ArgumentException">The PoolGroup doesn't contain a pool with id: {0}, aPoolId</exception>
		public void ReleaseInstance(object aPoolId, GameObject aInstance)
		{
			IPool pool = null;
			if (!GetPool(aPoolId, out pool))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}

			pool.ReleaseInstance(aInstance);
		}

#endregion

#region Clear

		public void Clear()
		{
			if (m_ObjectPools != null)
			{
				foreach (KeyValuePair<object, IPool> entry in m_ObjectPools)
				{
					entry.Value.Clear();
				}
			}
		}

		public void RetreiveAllInstances(object aPoolId)
		{
			IPool pool = null;
			if (!GetPool(aPoolId, out pool))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}

			pool.RetreiveAllInstances();
		}

		public void RetreiveAllInstances()
		{
			if (m_ObjectPools != null)
			{
				foreach (KeyValuePair<object, IPool> entry in m_ObjectPools)
				{
					entry.Value.RetreiveAllInstances();
				}
			}
		}

		public void RemoveAllPools()
		{
			// Each pool is cleared before its host object is destroyed; the dictionary is emptied
			// only after the loop, since changing it while enumerating would throw.
			foreach (KeyValuePair<object, IPool> pool in m_ObjectPools)
			{
				pool.Value.Clear();
				Destroy(((Component)pool.Value).gameObject);
			}

			m_ObjectPools.Clear();
		}

#endregion

#region Helpers

		protected IPool InternalCreateAndAddPool(object aPoolId, int aStartQuantity, ref IPoolOption aPoolOption)
		{
			if (aPoolId == null)
			{
				throw new ArgumentNullException("aPoolId");
			}

			// A null option falls back to the default basic pool; ref passes the chosen option
			// back so Init receives the same one.
			aPoolOption = aPoolOption ?? EPoolType.DefaultPool.PoolOption;

			IPool objectPool = InternalCreatePool(aPoolId, aStartQuantity, aPoolOption);
			if (objectPool != null)
			{
				m_ObjectPools.Add(aPoolId, objectPool);
			}

			return objectPool;
		}

		protected IPool InternalCreatePool(object aPoolId, int aStartQuantity,
		                                           IPoolOption aPoolOption)
		{
			if (HasPool(aPoolId))
			{
				// Re-adding an id is allowed only with equal options, in which case null is
				// returned and a warning logged; differing options throw.
				if (!m_ObjectPools[aPoolId].HasSameOption(aPoolOption))
				{
					throw new ArgumentException(
						string.Format("The PoolGroup already contains a pool with id: {0} with different options.",
						              aPoolId));
				}
				else
				{
					m_Log.Warn(string.Format("The PoolGroup already contains a pool with id: {0} with the same options.",
					                         aPoolId), this);
					return null;
				}
			}

			// The pool is added as a component, so its type must be a MonoBehaviour.
			if (!typeof(MonoBehaviour).IsAssignableFrom(aPoolOption.GetImplementationType()))
			{
				throw new InvalidOperationException(string.Format("Pool type must extends MonoBehaviour. Type: {0}",
				                                                  aPoolOption.GetImplementationType()));
			}

			// Each pool lives on its own child GameObject named after the id, which RemovePool
			// later destroys.
			GameObject poolStorage = new GameObject(aPoolId.ToString());
			poolStorage.transform.ChangeParentExt(transform, true);
			return poolStorage.AddComponent(aPoolOption.GetImplementationType()) as IPool;
		}

#endregion

		#endregion
	}
}
