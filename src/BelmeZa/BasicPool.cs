/*
 * Keeps a prefab's pooled GameObjects in two lists, one of free instances and one of instances in
 * use, and grows without limit. When no free instance is left, it creates an extra one. The
 * overrides move each instance between m_AvailableInstances and m_UsedInstances, and selection
 * always takes the last entry of the free list. BasicPoolOption adds nothing to
 * PoolSkeletonOption; it gives this pool type its own option class, so options for other pool
 * types never compare as equal.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	public sealed class BasicPool : PoolSkeleton
	{
		#region Member variables

		private List<GameObject> m_AvailableInstances;

		private List<GameObject> m_UsedInstances;

		#endregion

		#region Constructor & destructor

		/// <inheritdoc />
		public BasicPool() :
			base()
		{
		}

		#endregion
		
		#region Properties

		private int TotalCount
		{
			// Counts the instances in both lists. An extra is only made when none are free, so
			// with 0 free and 5 in use this is 5, and a prefab named Bullet gets an instance named
			// "Bullet[5] (extra)".
			get { return m_AvailableInstances.Count + m_UsedInstances.Count; }
		}
		
		private BasicPoolOption PoolOption
		{
			get { return base.PoolOption as BasicPoolOption; }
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
			// Adds the instance without checking for an existing entry, then drops it from the
			// free list if it was there.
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
			if( m_AvailableInstances.Count == 0 )
			{
				CreatePooledInstance( string.Format( "{0}[{1}] (extra)", Prefab.name, TotalCount ) );
			}

			// Indexing Count - 1 needs a non-empty list, so the empty case relies on
			// CreatePooledInstance having put the new instance into m_AvailableInstances.
			return m_AvailableInstances[ m_AvailableInstances.Count - 1 ];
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
			// Releases from the end of the in-use list until that list is empty. The loop ends
			// only if ReleaseInstance takes each instance out of m_UsedInstances, as Store does.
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
			// The as-cast gives null for any other option type, so options built for a different
			// pool class never match here.
			BasicPoolOption basicPoolOption = aPoolOption as BasicPoolOption;
			
			return basicPoolOption != null &&
			       PoolOption.Equals(basicPoolOption) &&
			       base.HasSameOption(aPoolOption);
		}
		#endregion
	}
	
	
	#region Pool options
	
	public class BasicPoolOption : PoolSkeletonOption, IEquatable< BasicPoolOption >
	{
		public BasicPoolOption(Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame, Vector3? aDeactivatedPosition) : 
			base( aImplementation, aDeactivateGameObject, aMaxInstantiatePerFrame, aDeactivatedPosition )
		{
		}

		public bool Equals(BasicPoolOption aOther)
		{
			return base.Equals( aOther );
		}
	}

	#endregion
}
