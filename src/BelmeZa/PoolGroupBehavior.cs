/*
 * Builds a pool group from inspector data when the component starts, then forwards get and release
 * calls to that group. Start names the group and adds one pool per PoolInfo entry. It then loads
 * the group and raises OnPoolGroupLoadedEvent when loading ends. The forwarding methods use
 * m_PoolGroup, so they work only between Start and OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelmeZa;

using UnityEngine;

namespace BelmeZa
{
	public class PoolGroupBehavior : MonoBehaviour
	{
		[Serializable]
		public struct PoolInfo
		{
			[BelmeZa.PoolType]
			public string PoolType;

			public RData Prefab;

			public int StartQuantity;

			public EPoolType ActualPoolType
			{
				get
				{
					// Unknown names fall back to DefaultPool. A null PoolType makes ContainsKey
					// throw ArgumentNullException.
					if (!EPoolType.m_EPoolTypes.ContainsKey(PoolType))
					{
						return EPoolType.DefaultPool;
					}

					return EPoolType.m_EPoolTypes[PoolType];
				}
			}
		}
		
		#region Member variables

		/// <summary>
		/// The pool group name - must be unique through all the game
		/// </summary>
		public string m_PoolGroupName = string.Empty;
		
		private PoolGroup m_PoolGroup;

		private string m_PoolGroupUniqueName; // Name + GUID

		/// <summary>
		/// A list containing informtion about each gameobject pool that will be instantiated at runtime
		/// </summary>
		public List <PoolInfo> m_PoolInfos;

		public event Action<PoolGroupBehavior> OnPoolGroupLoadedEvent;

		#endregion

		#region Properties

		public bool IsLoaded
		{
			get
			{
				if( m_PoolGroup == null ) return false;
				return m_PoolGroup.IsLoaded;
			}
		}

		#endregion

		#region Member functions
		
		// Use this for initialization
		void Start()
		{
			// The appended GUID means two components with the same m_PoolGroupName still ask
			// PoolManager for different group names.
			m_PoolGroupUniqueName = string.Format( "{0} ({1})", m_PoolGroupName, Guid.NewGuid() );
			m_PoolGroup = PoolManager.Instance.GetPoolGroup( m_PoolGroupUniqueName );

			foreach( PoolInfo poolInfo in m_PoolInfos )
				m_PoolGroup.AddPool( poolInfo.Prefab, poolInfo.StartQuantity, poolInfo.ActualPoolType.PoolOption );

			// All pools are added before Load, because the group's load coroutine iterates the
			// pools it holds when it runs.
			m_PoolGroup.Load( OnPoolGroupLoaded );
		}

		void OnDestroy()
		{
			if( m_PoolGroup != null )
			{
				m_PoolGroup.Clear();
				
				// The group is handed back to PoolManager for destruction only while that
				// singleton still exists.
				if (PoolManager.IsInstantiated)
				{
					PoolManager.Instance.DestroyPoolGroup(m_PoolGroup);
				}
				
				m_PoolGroup = null;
			}

		}

		private void OnPoolGroupLoaded(PoolGroup aPoolGroup)
		{
			if (OnPoolGroupLoadedEvent != null)
			{
				OnPoolGroupLoadedEvent(this);
			}
		}
		
		public GameObject GetInstance(RData aType, Transform aParent = null)
		{
			return GetInstance(aType, Vector3.zero, Quaternion.identity, Vector3.zero, aParent);
		}

		public GameObject GetInstance(RData aType, Vector3 aPosition, Quaternion aRotation, Transform aParent = null)
		{
			return GetInstance(aType, aPosition, aRotation, Vector3.zero, aParent);
		}

		public GameObject GetInstance(RData aType, Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null)
		{
			// The RData serves as the pool id, matching AddPool(RData), which keys each pool by
			// its prefab.
			return m_PoolGroup.GetInstance(aType, aPosition, aRotation, aScale, aParent);
		}

		public void ReleaseInstance(GameObject aInstance)
		{
			m_PoolGroup.ReleaseInstance(aInstance);
		}

		public void ReleaseInstance(RData aType, GameObject aInstance)
		{
			m_PoolGroup.ReleaseInstance(aType, aInstance);
		}

		public void Clear()
		{
			m_PoolGroup.Clear();
		}

		[ContextMenu("Access EPoolTypes")]
		public void AccessEPoolTypes()
		{
			// Logs every registered pool type name as one comma-separated line.
			string[] epoolTypes = new string[EPoolType.m_EPoolTypes.Keys.Count];
			EPoolType.m_EPoolTypes.Keys.CopyTo(epoolTypes, 0);
			UnityEngine.Debug.Log(string.Join(", ", epoolTypes));
		}

		#endregion
	}
}
