using System.Collections;

using BelmeZa.Extension.Unity;

using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The common part of every pool: it creates instances of the prefab, parks the ones that wait and
	/// hands them out. Subclasses decide how instances are stored and which one is handed out next.
	/// </summary>
	public abstract class PoolSkeleton : MonoBehaviour, IPool
	{
		#region Member variables

		private InternalLogWrapper m_Log;

		private GameObject m_Prefab;

		private RData m_PrefabData;

		private int m_StartQuantity;

		private IPoolOption m_PoolOption;

		private bool m_IsInitialized;

		private bool m_IsLoaded;

		private Coroutine m_LoadRoutine;

		#endregion

		#region Constructor & destructor

		protected PoolSkeleton()
		{
		}

		#endregion

		#region Properties

		public bool IsLoaded
		{
			get { return m_IsLoaded; }
		}

		public IPoolOption PoolOption
		{
			get { return m_PoolOption; }
		}

		protected int StartQuantity
		{
			get { return m_StartQuantity; }
		}

		protected GameObject Prefab
		{
			get { return m_Prefab; }
		}

		private InternalLogWrapper Log
		{
			get { return m_Log ?? (m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(PoolSkeleton), ""))); }
		}

		#endregion

		#region Storage (defined by each pool kind)

		protected abstract void CreatePoolStorageContainers();

		protected abstract void FinalizePoolStorageContainers();

		/// <summary>
		/// Puts an instance in the waiting storage.
		/// </summary>
		protected abstract void Store(GameObject aInstance);

		/// <summary>
		/// Moves an instance from the waiting storage to the in-use storage.
		/// </summary>
		protected abstract void UnStore(GameObject aInstance);

		/// <summary>
		/// The instance to hand out next, or null when the pool has none to give.
		/// </summary>
		protected abstract GameObject SelectInstance();

		protected abstract bool IsAvailable(GameObject aInstance);

		protected abstract void ClearStorage();

		public abstract bool IsOwner(GameObject aInstance);

		public abstract void RetreiveAllInstances();

		#endregion

		#region Init & load

		public void Init(GameObject aPrefab, int aStartQuantity, IPoolOption aPoolOption)
		{
			Init(aStartQuantity, aPoolOption);
			m_Prefab = aPrefab;
		}

		/// <summary>
		/// The prefab is read from the RData when the pool loads.
		/// </summary>
		public void Init(RData aPrefab, int aStartQuantity, IPoolOption aPoolOption)
		{
			Init(aStartQuantity, aPoolOption);
			m_PrefabData = aPrefab;
		}

		private void Init(int aStartQuantity, IPoolOption aPoolOption)
		{
			if (m_IsInitialized)
			{
				Clear();
				FinalizePoolStorageContainers();
			}

			m_StartQuantity = Mathf.Max(0, aStartQuantity);
			m_PoolOption = aPoolOption;
			m_Prefab = null;
			m_PrefabData = null;
			m_IsLoaded = false;
			CreatePoolStorageContainers();
			m_IsInitialized = true;
		}

		public Coroutine Load()
		{
			if (m_IsLoaded)
			{
				return null;
			}

			// A second call while loading waits on the same routine.
			if (m_LoadRoutine == null)
			{
				m_LoadRoutine = StartCoroutine(LoadInstances());
			}

			return m_LoadRoutine;
		}

		private IEnumerator LoadInstances()
		{
			if (m_Prefab == null && m_PrefabData != null)
			{
				if (!m_PrefabData.IsLoaded)
				{
					yield return m_PrefabData.Load();
				}

				m_Prefab = m_PrefabData.target as GameObject;
			}

			if (m_Prefab == null)
			{
				Log.Error(string.Format("The pool {0} has no prefab to instantiate.", name), this);
				m_LoadRoutine = null;
				yield break;
			}

			int lMaxPerFrame = m_PoolOption.MaxInstantiatePerFrame;
			for (int i = 0; i < m_StartQuantity; i++)
			{
				CreatePooledInstance(string.Format("{0}[{1}]", m_Prefab.name, i));

				if (lMaxPerFrame > 0 && (i + 1) % lMaxPerFrame == 0 && i + 1 < m_StartQuantity)
				{
					yield return null;
				}
			}

			m_IsLoaded = true;
			m_LoadRoutine = null;
		}

		#endregion

		#region Instances

		/// <summary>
		/// Instantiates the prefab, parks the copy and stores it as waiting.
		/// </summary>
		protected GameObject CreatePooledInstance(string aName)
		{
			GameObject lInstance = Object.Instantiate(m_Prefab) as GameObject;
			lInstance.name = aName;
			DeactivatePoolableObject(lInstance);
			Store(lInstance);
			return lInstance;
		}

		/// <summary>
		/// Parks an instance under the pool, at the option's position, and deactivates it when the
		/// option asks for it.
		/// </summary>
		protected void DeactivatePoolableObject(GameObject aInstance)
		{
			aInstance.transform.ChangeParentExt(transform, true);
			if (m_PoolOption.DeactivatedPosition.HasValue)
			{
				aInstance.transform.position = m_PoolOption.DeactivatedPosition.Value;
			}

			if (m_PoolOption.DeactivateGameObject)
			{
				aInstance.SetActive(false);
			}
		}

		/// <summary>
		/// Tells the instance and its children (method OnEnterPool) that it goes back to the pool.
		/// </summary>
		protected void CallOnEnterPoolEvents(GameObject aInstance)
		{
			aInstance.BroadcastMessage("OnEnterPool", null, SendMessageOptions.DontRequireReceiver);
		}

		private GameObject TakeInstance()
		{
			if (!m_IsInitialized || m_Prefab == null)
			{
				Log.Error(string.Format("The pool {0} is not loaded: no instance can be given.", name), this);
				return null;
			}

			GameObject lInstance = SelectInstance();
			if (lInstance == null)
			{
				return null;
			}

			// An instance taken back while still in use (a cycling pool) is stored first, so that it
			// becomes the newest in-use instance.
			if (!IsAvailable(lInstance))
			{
				Store(lInstance);
			}

			UnStore(lInstance);
			return lInstance;
		}

		public GameObject GetInstance(bool aResetTransformValues, Transform aParent)
		{
			GameObject lInstance = TakeInstance();
			if (lInstance == null)
			{
				return null;
			}

			lInstance.transform.SetParent(aParent, false);
			if (aResetTransformValues)
			{
				lInstance.transform.localPosition = Vector3.zero;
				lInstance.transform.localRotation = Quaternion.identity;
				lInstance.transform.localScale = m_Prefab.transform.localScale;
			}

			lInstance.SetActive(true);
			return lInstance;
		}

		/// <summary>
		/// A zero scale keeps the prefab's scale.
		/// </summary>
		public GameObject GetInstance(Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent)
		{
			GameObject lInstance = TakeInstance();
			if (lInstance == null)
			{
				return null;
			}

			lInstance.transform.SetParent(aParent, true);
			lInstance.transform.position = aPosition;
			lInstance.transform.rotation = aRotation;
			lInstance.transform.localScale = aScale == Vector3.zero ? m_Prefab.transform.localScale : aScale;

			lInstance.SetActive(true);
			return lInstance;
		}

		/// <summary>
		/// Puts an in-use instance back; an instance of another pool or one already waiting is left
		/// alone.
		/// </summary>
		public void ReleaseInstance(GameObject aInstance)
		{
			if (aInstance == null || !m_IsInitialized)
			{
				return;
			}

			if (!IsOwner(aInstance))
			{
				Log.Warn(string.Format("The pool {0} does not own the instance {1}.", name, aInstance.name), this);
				return;
			}

			if (IsAvailable(aInstance))
			{
				return;
			}

			CallOnEnterPoolEvents(aInstance);
			DeactivatePoolableObject(aInstance);
			Store(aInstance);
		}

		#endregion

		#region Clear

		/// <summary>
		/// Destroys every instance; Load creates the start quantity again.
		/// </summary>
		public void Clear()
		{
			if (!m_IsInitialized)
			{
				return;
			}

			if (m_LoadRoutine != null)
			{
				StopCoroutine(m_LoadRoutine);
				m_LoadRoutine = null;
			}

			ClearStorage();
			m_IsLoaded = false;
		}

		private void OnDestroy()
		{
			if (m_IsInitialized)
			{
				FinalizePoolStorageContainers();
				m_IsInitialized = false;
			}
		}

		#endregion

		#region Options

		public virtual bool HasSameOption(IPoolOption aPoolOption)
		{
			return m_PoolOption != null && m_PoolOption.Equals(aPoolOption);
		}

		#endregion
	}
}
