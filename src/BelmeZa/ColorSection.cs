/*
 * Tints all GUI drawing with GUI.color until disposed, then restores the previous color.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	public class ColorSection : IDisposable
	{
		private Color mCurrentColor;
		public ColorSection(Color aColor)
		{
			mCurrentColor = GUI.color;
			GUI.color = aColor;
		}

		public void Dispose()
		{
			GUI.color = mCurrentColor;
		}
	}
}
