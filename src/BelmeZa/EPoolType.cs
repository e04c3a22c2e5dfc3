/*
 * Registers a fixed set of named pool configurations in a static name-to-type dictionary, each
 * pairing a pool class with its option values. The static constructor builds ten entries in order.
 * Each instance constructor adds itself to m_EPoolTypes, which is how PoolGroupBehavior finds a
 * type by name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BelmeZa
{
	[Serializable]
	public class EPoolType
	{
		public static readonly EPoolType DefaultPool;
		public static readonly EPoolType BasicPool;
		public static readonly EPoolType CappedPool;
		public static readonly EPoolType CyclingPool;
		public static readonly EPoolType DebugPool;
		public static readonly EPoolType DefaultPoolDisabled;
		public static readonly EPoolType BasicPoolDisabled;
		public static readonly EPoolType CappedPoolDisabled;
		public static readonly EPoolType CyclingPoolDisabled;
		public static readonly EPoolType DebugPoolDisabled;
		public static readonly Dictionary<string, EPoolType> m_EPoolTypes;

		static EPoolType()
		{
			// This must be created first, because every EPoolType constructor below adds to it.
			m_EPoolTypes = new Dictionary<string, EPoolType>();

			// DefaultPool and BasicPool hold separate option objects with the same values: the
			// BasicPool class, a true second argument, 10, and a deactivated position of (-1000,
			// -1000, -1000).
			DefaultPool = new EPoolType("Default Pool",
				new BasicPoolOption(typeof(BelmeZa.BasicPool), true, 10, new Vector3(-1000, -1000, -1000)));
			BasicPool = new EPoolType("Basic Pool",
				new BasicPoolOption(typeof(BelmeZa.BasicPool), true, 10, new Vector3(-1000, -1000, -1000)));
			CappedPool = new EPoolType("Capped Pool",
				new CappedPoolOption(typeof(BelmeZa.CappedPool), true, 10, new Vector3(-1000, -1000, -1000)));
			CyclingPool = new EPoolType("Cycling Pool",
				new CyclingPoolOption(typeof(BelmeZa.CyclingPool), true, 10, new Vector3(-1000, -1000, -1000)));
			DebugPool = new EPoolType("Debug Pool",
				new BasicPoolOption(typeof(global::DebugPool), true, 10, new Vector3(-1000, -1000, -1000)));
			// Each Disabled variant differs from its counterpart only by passing false as the
			// second option argument.
			DefaultPoolDisabled = new EPoolType("Default Pool - Instances Disabled",
				new BasicPoolOption(typeof(BelmeZa.BasicPool), false, 10, new Vector3(-1000, -1000, -1000)));
			BasicPoolDisabled = new EPoolType("Basic Pool - Instances Disabled",
				new BasicPoolOption(typeof(BelmeZa.BasicPool), false, 10, new Vector3(-1000, -1000, -1000)));
			CappedPoolDisabled = new EPoolType("Capped Pool - Instances Disabled",
				new CappedPoolOption(typeof(BelmeZa.CappedPool), false, 10, new Vector3(-1000, -1000, -1000)));
			CyclingPoolDisabled = new EPoolType("Cycling Pool - Instances Disabled",
				new CyclingPoolOption(typeof(BelmeZa.CyclingPool), false, 10, new Vector3(-1000, -1000, -1000)));
			DebugPoolDisabled = new EPoolType("Debug Pool - Instances Disabled",
				new BasicPoolOption(typeof(global::DebugPool), false, 10, new Vector3(-1000, -1000, -1000)));
		}

		public EPoolType(String aPoolTypeName, IPoolOption aPoolOption)
		{
			PoolOption = aPoolOption;

			// Dictionary.Add throws ArgumentException for a name that is already registered, so
			// constructing another EPoolType with any of the ten names fails.
			m_EPoolTypes.Add(aPoolTypeName, this);
		}

		public IPoolOption PoolOption { get; private set; }
	}
}
