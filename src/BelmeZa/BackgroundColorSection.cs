/*
 * Sets GUI.backgroundColor for a using block, then restores the color that was active at
 * construction.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	public class BackgroundColorSection : IDisposable
	{
		private Color mCurrentColor;
		public BackgroundColorSection(Color aColor)
		{
			mCurrentColor = GUI.backgroundColor;
			GUI.backgroundColor = aColor;
		}

		public void Dispose()
		{
			GUI.backgroundColor = mCurrentColor;
		}
	}
}
