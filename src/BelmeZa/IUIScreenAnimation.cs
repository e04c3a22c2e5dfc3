/*
 * Coroutine contract for screen intro and outro animations, which UIScreen collects and waits on.
 */
using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	public interface IUIScreenAnimation
	{
		IEnumerator PlayIntro();
		
		IEnumerator PlayOutro();
	}
	
}
