/*
 * Changes GUI.contentColor, the tint of text and icons, until Dispose puts the saved color back.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	public class ContentColorSection : IDisposable
	{
		private Color mCurrentColor;
		public ContentColorSection(Color aColor)
		{
			mCurrentColor = GUI.contentColor;
			GUI.contentColor = aColor;
		}

		public void Dispose()
		{
			GUI.contentColor = mCurrentColor;
		}
	}
}
