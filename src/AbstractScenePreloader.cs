/*
 * Plain, non-MonoBehaviour base for loading and unloading a scene's content, so its coroutines run
 * on ApplicationManager.Instance. Preload runs PreloadScene through the manager, then sets
 * IsPreloadingDone and raises PreloadingDone. Unload runs UnloadScene and gives no completion
 * signal. GetRDataListToLoad returns a new empty list unless a subclass overrides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

// ------------------------------------------------------- //
// class
// ------------------------------------------------------- >

public abstract class AbstractScenePreloader
{
	// --------------------
	// Datas
	// 
	// --------------------
	public bool IsPreloadingDone { get; protected set; }

	// --------------------
	// engine side
	// --------------------
	public event Action<AbstractScenePreloader> PreloadingDone;

	// --------------------
	// Calls
	// 
	// --------------------
	public virtual List<RData> GetRDataListToLoad()
	{
		List<RData> myRDataListToLoad = new List<RData>();
		// by default no need to load an RDATA
		return myRDataListToLoad;
	}
	
	public void Preload()
	{
		ApplicationManager.Instance.StartCoroutine(PreloadCoroutine());
	}

	public void Unload()
	{
		ApplicationManager.Instance.StartCoroutine(UnloadCoroutine());
	}

	private IEnumerator PreloadCoroutine()
	{
		// Yielding the nested coroutine makes this one wait until PreloadScene finishes before the
		// flag and event are set.
		yield return ApplicationManager.Instance.StartCoroutine(PreloadScene());
		RaisePreloadingDone();
	}

	private IEnumerator UnloadCoroutine()
	{
		yield return UnloadScene();
	}

	// --------------------
	// Members functions
	// 
	// --------------------
	protected void RaisePreloadingDone()
	{
		// The flag is set before listeners run, so a handler already reads IsPreloadingDone as
		// true.
		IsPreloadingDone = true;
		if ( PreloadingDone != null ) { PreloadingDone( this ); }
	}

	// --------------------
	// Virtual Functions
	// 
	// --------------------
	protected abstract IEnumerator PreloadScene();
	protected abstract IEnumerator UnloadScene();

	// --------------------
	// Accessors Getters/Setters
	// 
	// --------------------
	// none at the moment

}
