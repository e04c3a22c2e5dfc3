/*
 * Pools instances in a free list and an in-use list. When nothing is free, it takes back the
 * in-use instance at the head of m_UsedInstances instead of creating a new one. Unlike the other
 * pools, Store and UnStore check both lists before moving anything, so neither list gets the same
 * instance twice. When an instance is taken back, the enter-pool events and deactivation run on it
 * before it is returned.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	public sealed class CyclingPool : PoolSkeleton
	{
		#region Member variables

		private List<GameObject> m_AvailableInstances;

		private List<GameObject> m_UsedInstances;
		
		#endregion
		
		#region Constructor & destructor

		/// <inheritdoc />
		public CyclingPool() :
			base()
		{
		}

		#endregion

		#region Properties

		private CyclingPoolOption PoolOption
		{
			get { return base.PoolOption as CyclingPoolOption; }
		}

		#endregion
		
		#region Member functions

		/// <inheritdoc />
		protected override void FinalizePoolStorageContainers()
		{
			m_AvailableInstances = null;
			m_UsedInstances = null;
		}

		/// <inheritdoc />
		protected override void CreatePoolStorageContainers()
		{
			m_AvailableInstances = new List<GameObject>( StartQuantity );
			m_UsedInstances = new List<GameObject>( StartQuantity );
		}

		/// <inheritdoc />
		protected override void UnStore(GameObject aInstance)
		{
			// Moves an instance only if it is free and not already in use. For any other instance
			// the call changes nothing.
			if( m_AvailableInstances.Contains( aInstance ) && !m_UsedInstances.Contains( aInstance ) )
			{
				m_AvailableInstances.Remove( aInstance );
				m_UsedInstances.Add( aInstance );
			}
		}

		/// <inheritdoc />
		protected override void Store(GameObject aInstance)
		{
			// Removing the instance from m_UsedInstances before adding it here keeps each instance
			// in one list at a time.
			if( !m_AvailableInstances.Contains( aInstance ) ) // Avoid the aInstance being stored twice
			{
				if( m_UsedInstances.Contains( aInstance ) )
				{
					m_UsedInstances.Remove( aInstance );
				}
				m_AvailableInstances.Add( aInstance );
			}
		}

		/// <inheritdoc />
		protected override GameObject SelectInstance()
		{
			GameObject instance;
			
			if( m_AvailableInstances.Count > 0 )
			{
				instance = m_AvailableInstances[ m_AvailableInstances.Count - 1 ];
			}
			else
			{
				// Index 0 is the earliest-added entry still in use, because UnStore appends to the
				// end. With in-use [A, B, C] and nothing free, A is taken. If both lists are
				// empty, the result is null.
				instance = ( m_UsedInstances.Count > 0 ) ? m_UsedInstances[ 0 ] : null;
				if( instance != null )
				{
					// These calls run the pool-entry events and deactivation for the taken
					// instance before it is handed out again. The instance stays listed in
					// m_UsedInstances.
					CallOnEnterPoolEvents( instance );
					DeactivatePoolableObject( instance );
				}
			}
			
			return instance;
		}

		/// <inheritdoc />
		protected override bool IsAvailable(GameObject aInstance)
		{
			return m_AvailableInstances.Contains( aInstance );
		}

		/// <inheritdoc />
		public override bool IsOwner(GameObject aInstance)
		{
			return m_UsedInstances.Contains( aInstance ) || m_AvailableInstances.Contains( aInstance );
		}

		/// <inheritdoc />
		public override void RetreiveAllInstances()
		{
			while( m_UsedInstances.Count > 0 )
				ReleaseInstance( m_UsedInstances[ m_UsedInstances.Count - 1 ] );
		}

		/// <inheritdoc />
		protected override void ClearStorage()
		{
			foreach( GameObject usedInstance in m_UsedInstances )
				UnityEngine.Object.Destroy( usedInstance );
			m_UsedInstances.Clear();
			foreach( GameObject availableInstance in m_AvailableInstances )
				UnityEngine.Object.Destroy( availableInstance );
			m_AvailableInstances.Clear();
		}
		#endregion
		
		#region IPool<GameObject> implemenation

		/// <inheritdoc />
		public override bool HasSameOption(IPoolOption aPoolOption)
		{
			// A pool of another type never matches, because the as-cast gives null for options
			// that are not CyclingPoolOption.
			CyclingPoolOption cyclingPoolOption = aPoolOption as CyclingPoolOption;
			
			return cyclingPoolOption != null &&
			       PoolOption.Equals(cyclingPoolOption) &&
			       base.HasSameOption(aPoolOption);
		}
		#endregion
	}

	#region Pool options
	
	public class CyclingPoolOption : PoolSkeletonOption, IEquatable< CyclingPoolOption >
	{
		public CyclingPoolOption(Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame,
		                         Vector3? aDeactivatedPosition) :
			base( aImplementation, aDeactivateGameObject, aMaxInstantiatePerFrame, aDeactivatedPosition )
		{
		}

		public bool Equals(CyclingPoolOption aOther)
		{
			return base.Equals( aOther );
		}
	}

	#endregion

}
