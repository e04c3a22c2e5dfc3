/*
 * MonoBehaviour base for a scene's launcher object. Awake calls OnAwake. Start runs a coroutine
 * that waits frame by frame until ApplicationManager.Instance reports IsReady, then calls OnStart
 * and PrepareScene. The default PrepareScene raises SceneReady at once; an override must call
 * RaiseSceneReady itself or the launcher never finishes.
 */
using System;
using System.Collections;
using UnityEngine;

// ------------------------------------------------------- //
// class
// ------------------------------------------------------- >

public abstract class AbstractSceneLauncher : MonoBehaviour
{

	// --------------------
	// engine side
	// --------------------
	public event Action<AbstractSceneLauncher> SceneReady;

	// --------------------
	// Overrides Unity global functions
	// 
	// --------------------
	void OnDestroy()
	{
		SceneReady = null;
		Destroy();
	}

	void Awake()
	{
		OnAwake();
	}

	void Start()
	{
		StartCoroutine(WaitForManagers());
	}

	IEnumerator WaitForManagers()
	{
		// Yielding null resumes on the next frame, so the check runs once per frame.
		while (ApplicationManager.Instance.IsReady == false)
		{
			yield return null;
		}

		OnStart();
		PrepareScene();
	}



	// --------------------
	// Members functions
	// 
	// --------------------
	protected virtual void OnAwake()
	{
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void PrepareScene()
	{
		RaiseSceneReady();
	}

	protected void RaiseSceneReady()
	{
		if ( SceneReady != null ) { SceneReady( this ); }

		// Destroying the GameObject leads to OnDestroy, which drops listeners and calls the
		// subclass's Destroy.
		Destroy( gameObject );
	}

	// --------------------
	// Virtual Functions
	// 
	// --------------------
	protected abstract void Destroy();

	// --------------------
	// Accessors Getters/Setters
	// 
	// --------------------
	// none at the moment

}
