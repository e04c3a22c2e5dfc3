/*
 * Wraps GUILayout.BeginArea and EndArea in a disposable struct. Each constructor opens a fixed
 * screen rectangle, optionally with background text, an image, content or a style, and Dispose
 * closes it. A using block keeps the two calls paired and places the layout inside that rectangle.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	public struct AreaSection : IDisposable
	{
		#region Constructor
		public AreaSection(Rect aScreenRect)
		{
			GUILayout.BeginArea(aScreenRect);
		}

		public AreaSection(Rect screenRect, string text)
		{
			GUILayout.BeginArea(screenRect, text);
		}

		public AreaSection(Rect screenRect, Texture image)
		{
			GUILayout.BeginArea(screenRect, image);
		}

		public AreaSection(Rect screenRect, GUIContent content)
		{
			GUILayout.BeginArea(screenRect, content);
		}

		public AreaSection(Rect screenRect, GUIStyle style)
		{
			GUILayout.BeginArea(screenRect, style);
		}

		public AreaSection(Rect screenRect, string text, GUIStyle style)
		{
			GUILayout.BeginArea(screenRect, text, style);
		}

		public AreaSection(Rect screenRect, Texture image, GUIStyle style)
		{
			GUILayout.BeginArea(screenRect, image, style);
		}

		public AreaSection(Rect screenRect, GUIContent content, GUIStyle style)
		{
			GUILayout.BeginArea(screenRect, content, style);
		}
		#endregion

		#region IDisposable implementation
		/// <summary>
		/// Needs to run once for each area opened; a using statement ensures it.
		/// </summary>
		public void Dispose()
		{
			GUILayout.EndArea();
		}
		#endregion
	}
}
