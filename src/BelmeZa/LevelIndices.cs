/*
 * Defines five severity levels ordered from Debug up to Fatal.
 */
using UnityEngine;

namespace BelmeZa
{
	public enum LevelIndices
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
	};
}
