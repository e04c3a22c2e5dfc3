/*
 * Works like the basic two-list pool, with free instances in m_AvailableInstances and handed-out
 * ones in m_UsedInstances. The difference is that selection creates nothing: once every instance
 * is in use, it returns null. Store and UnStore move an instance from one list to the other, and
 * RetreiveAllInstances and ClearStorage work over both lists. CappedPoolOption only gives this
 * pool type its own option class for HasSameOption.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	public sealed class CappedPool : PoolSkeleton
	{
		#region Member variables

		private List<GameObject> m_AvailableInstances;

		private List<GameObject> m_UsedInstances;

		#endregion
		
		#region Constructor & destructor

		/// <inheritdoc />
		public CappedPool() :
			base()
		{
		}

		#endregion

		#region Properties

		private CappedPoolOption PoolOption
		{
			get { return base.PoolOption as CappedPoolOption; }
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
			m_UsedInstances.Add( aInstance );
			if( m_AvailableInstances.Contains( aInstance ) )
			{
				m_AvailableInstances.Remove( aInstance );
			}
		}

		/// <inheritdoc />
		protected override void Store(GameObject aInstance)
		{
			m_AvailableInstances.Add( aInstance );
			if( m_UsedInstances.Contains( aInstance ) )
			{
				m_UsedInstances.Remove( aInstance );
			}
		}

		/// <inheritdoc />
		protected override GameObject SelectInstance()
		{
			GameObject instance = null;
			
			// With an empty free list this returns null instead of creating an extra instance.
			// With free instances [A, B], it returns B, the last one stored.
			if( m_AvailableInstances.Count > 0 )
			{
				instance = m_AvailableInstances[ m_AvailableInstances.Count - 1 ];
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
			// Each pass releases the last in-use entry, so the loop ends only if ReleaseInstance
			// removes that entry from m_UsedInstances.
			while( m_UsedInstances.Count > 0 )
				ReleaseInstance( m_UsedInstances[ m_UsedInstances.Count - 1 ] );
		}

		/// <inheritdoc />
		protected override void ClearStorage()
		{
			// Destroys every instance in both lists. UnityEngine.Object.Destroy takes effect at
			// the end of the frame, but the lists are cleared right away.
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
			// Only a CappedPoolOption that equals this pool's option and also passes the base
			// check counts as the same. Any other option type casts to null.
			CappedPoolOption cappedPoolOption = aPoolOption as CappedPoolOption;
			
			return cappedPoolOption != null &&
			       PoolOption.Equals(cappedPoolOption) &&
			       base.HasSameOption(aPoolOption);
		}
		#endregion
	}
	
	
	#region Pool options
	
	public class CappedPoolOption : PoolSkeletonOption, IEquatable< CappedPoolOption >
	{
		public CappedPoolOption(Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame,
		                        Vector3? aDeactivatedPosition) :
			base( aImplementation, aDeactivateGameObject, aMaxInstantiatePerFrame, aDeactivatedPosition )
		{
		}

		public bool Equals(CappedPoolOption aOther)
		{
			return base.Equals( aOther );
		}
	}
	
	#endregion
}
