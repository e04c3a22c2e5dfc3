/*
 * Wraps GUILayout begin and end calls in disposable structs, so a using block ends each group it
 * opens. AllalorGUILayout returns these structs from short factory calls. Each constructor begins
 * a group and the matching Dispose ends it, so nested sections close in reverse order as their
 * using blocks exit.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>A GUILayout horizontal group, ended on Dispose.</summary>
	public struct HorizontalSection : IDisposable
	{
		public HorizontalSection(params GUILayoutOption[] aOptions)
		{
			// This Begin pairs with the End in Dispose, so a section that is never disposed leaves
			// its group open.
			GUILayout.BeginHorizontal(aOptions);
		}

		public void Dispose()
		{
			GUILayout.EndHorizontal();
		}
	}

	/// <summary>A GUILayout vertical group, ended on Dispose.</summary>
	public struct VerticalSection : IDisposable
	{
		public VerticalSection(params GUILayoutOption[] aOptions)
		{
			GUILayout.BeginVertical(aOptions);
		}

		public void Dispose()
		{
			GUILayout.EndVertical();
		}
	}

	/// <summary>A GUILayout scroll view, ended on Dispose.</summary>
	public struct ScrollViewSection : IDisposable
	{
		public ScrollViewSection(ref Vector2 aScrollPosition, GUIStyle aStyle, params GUILayoutOption[] aOptions)
		{
			// A null style falls back to the overload without a style. The scroll position
			// BeginScrollView returns is written back through ref, so the caller's variable keeps
			// it.
			aScrollPosition = aStyle == null ? GUILayout.BeginScrollView(aScrollPosition, aOptions) : GUILayout.BeginScrollView(aScrollPosition, aStyle, aOptions);
		}

		public void Dispose()
		{
			GUILayout.EndScrollView();
		}
	}

	/// <summary>Scoped GUILayout groups and colour changes for use in using blocks.</summary>
	public static class AllalorGUILayout
	{
		public static HorizontalSection Horizontal(params GUILayoutOption[] options)
		{
			return new HorizontalSection(options);
		}

		public static VerticalSection Vertical(params GUILayoutOption[] options)
		{
			return new VerticalSection(options);
		}

		public static BackgroundColorSection BackgroundColor(Color color)
		{
			return new BackgroundColorSection(color);
		}

		/// <summary>
		/// The style defaults to null, so the plain scroll view is used unless a style is given.
		/// </summary>
		public static ScrollViewSection ScrollView(ref Vector2 scrollPosition, GUIStyle style = null, params GUILayoutOption[] options)
		{
			return new ScrollViewSection(ref scrollPosition, style, options);
		}
	}
}
