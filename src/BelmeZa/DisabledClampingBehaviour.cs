namespace BelmeZa
{
	using UnityEngine;
	/// <summary>
	/// No clamping will be performed.
	/// </summary>
	public class DisabledClampingBehaviour : AbstractClampBehaviour
	{
		/// <summary>
		/// Skips base initialisation because nothing here reads the config.
		/// </summary>
		public override void Init(IVirtualScrollListConfig aConfig)
		{
			// Nothing to do
		}

		/// <summary>
		/// Return the value unchanged
		/// </summary>
		/// <returns>The unchanged value</returns>
		public override Vector3 Clamp(Vector3 aValue)
		{
			return aValue;
		}
	}
}
