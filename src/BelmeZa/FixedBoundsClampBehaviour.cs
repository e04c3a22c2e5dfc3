/*
 * Adds no members; all clamping comes from AbstractClampBehaviour.
 */
namespace BelmeZa
{
	using UnityEngine;

	public class FixedBoundsClampBehaviour : AbstractClampBehaviour
	{
	}
}
