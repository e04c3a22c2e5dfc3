using System;

using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Settings of a pool: the pool class to create and how pooled instances are parked.
	/// </summary>
	public interface IPoolOption
	{
		/// <summary>
		/// The pool component type (a MonoBehaviour implementing IPool).
		/// </summary>
		Type GetImplementationType();

		/// <summary>
		/// True when instances are deactivated while they wait in the pool.
		/// </summary>
		bool DeactivateGameObject { get; }

		/// <summary>
		/// How many instances Load creates per frame; 0 or less creates them all at once.
		/// </summary>
		int MaxInstantiatePerFrame { get; }

		/// <summary>
		/// Where waiting instances are moved, or null to leave them where they are.
		/// </summary>
		Vector3? DeactivatedPosition { get; }
	}
}
