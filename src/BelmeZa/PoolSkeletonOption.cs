/*
 * Carries the fixed settings a pool is built with and gives them value equality, so two separately
 * created options with the same settings compare and hash alike.
 */
using System;

using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Settings shared by every pool kind; two options are equal when they are of the same kind and
	/// all settings match.
	/// </summary>
	public class PoolSkeletonOption : IPoolOption, IEquatable<PoolSkeletonOption>
	{
		#region Member variables

		private readonly Type m_Implementation;

		private readonly bool m_DeactivateGameObject;

		private readonly int m_MaxInstantiatePerFrame;

		private readonly Vector3? m_DeactivatedPosition;

		#endregion

		#region Constructor

		public PoolSkeletonOption(Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame,
		                          Vector3? aDeactivatedPosition)
		{
			// Only the implementation type is checked; the other settings are taken as given,
			// including a zero or negative per-frame limit.
			if (aImplementation == null)
			{
				throw new ArgumentNullException("aImplementation");
			}

			m_Implementation = aImplementation;
			m_DeactivateGameObject = aDeactivateGameObject;
			m_MaxInstantiatePerFrame = aMaxInstantiatePerFrame;
			m_DeactivatedPosition = aDeactivatedPosition;
		}

		#endregion

		#region IPoolOption

		public Type GetImplementationType()
		{
			return m_Implementation;
		}

		public bool DeactivateGameObject
		{
			get { return m_DeactivateGameObject; }
		}

		public int MaxInstantiatePerFrame
		{
			get { return m_MaxInstantiatePerFrame; }
		}

		public Vector3? DeactivatedPosition
		{
			get { return m_DeactivatedPosition; }
		}

		#endregion

		#region Equality

		public bool Equals(PoolSkeletonOption aOther)
		{
			// Comparing exact runtime types keeps a subclass option from equalling a base option
			// even when the shared settings match. The nullable position comparison treats two
			// nulls as equal, treats null against a position as unequal, and compares two
			// positions with Unity's approximate Vector3 equality.
			return !object.ReferenceEquals(aOther, null) &&
			       aOther.GetType() == GetType() &&
			       aOther.m_Implementation == m_Implementation &&
			       aOther.m_DeactivateGameObject == m_DeactivateGameObject &&
			       aOther.m_MaxInstantiatePerFrame == m_MaxInstantiatePerFrame &&
			       aOther.m_DeactivatedPosition == m_DeactivatedPosition;
		}

		public override bool Equals(object aOther)
		{
			return Equals(aOther as PoolSkeletonOption);
		}

		public override int GetHashCode()
		{
			// DeactivatedPosition is left out, so options whose positions are only approximately
			// equal still hash alike. Example: MaxInstantiatePerFrame 5 with DeactivateGameObject
			// true gives the type's hash ^ 5 ^ 65536.
			return m_Implementation.GetHashCode() ^ m_MaxInstantiatePerFrame ^ (m_DeactivateGameObject ? 1 << 16 : 0);
		}

		#endregion
	}
}
