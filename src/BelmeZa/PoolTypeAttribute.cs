using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Marks a string field that holds the name of an EPoolType (a key of EPoolType.m_EPoolTypes).
	/// </summary>
	public class PoolTypeAttribute : PropertyAttribute
	{
	}
}
