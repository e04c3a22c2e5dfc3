/*
 * Adds named accessors to PoolManager, each passing a fixed group name to GetPoolGroup on every
 * read.
 */
namespace BelmeZa
{
	/// <summary>
	/// The game's pool groups, each created on first use under its own name.
	/// </summary>
	public partial class PoolManager
	{
		/// <summary>
		/// Each property only passes its string, so the string, not the property name, picks the
		/// group. Two properties with the same string would share one group, and changing a string
		/// points its property at a different group.
		/// </summary>
		public PoolGroup AttendantPool { get { return GetPoolGroup("AttendantPool"); } }
		public PoolGroup BubblePool { get { return GetPoolGroup("BubblePool"); } }
		public PoolGroup CombatPool { get { return GetPoolGroup("CombatPool"); } }
		public PoolGroup CritterPool { get { return GetPoolGroup("CritterPool"); } }
		public PoolGroup CrowdDieVfxPool { get { return GetPoolGroup("CrowdDieVfxPool"); } }
		public PoolGroup DamageVfx { get { return GetPoolGroup("DamageVfx"); } }
		public PoolGroup DooberHUDPool { get { return GetPoolGroup("DooberHUDPool"); } }
		public PoolGroup DooberPool { get { return GetPoolGroup("DooberPool"); } }
		public PoolGroup GeneralPool { get { return GetPoolGroup("GeneralPool"); } }
		public PoolGroup HealthBar { get { return GetPoolGroup("HealthBar"); } }
		public PoolGroup RewardPool { get { return GetPoolGroup("RewardPool"); } }
	}
}
