/*
 * Rejects every raycast location, so this object's UI graphic never receives pointer events.
 */
namespace BelmeZa
{
	using BelmeZa.Extension.Dotnet;
	using UnityEngine;
	using UnityEngine.UI;

	public class GraphicIgnoreRaycast : UnityBehaviour, ICanvasRaycastFilter
	{
		public virtual bool IsRaycastLocationValid(Vector2 aScreenPoint, Camera aEventCamera)
		{
			return false;
		}
	}
}
