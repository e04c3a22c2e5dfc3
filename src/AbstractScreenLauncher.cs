/*
 * MonoBehaviour base for a screen's launcher. Awake calls OnAwake, and Start calls OnStart and
 * then PrepareScreen at once, without waiting on any manager. The default PrepareScreen raises
 * ScreenReady at once, and an override must call RaiseScreenReady itself. Raising the event leaves
 * the GameObject alive.
 */
using System;
using BelmeZa;
using UnityEngine;

// ------------------------------------------------------- //
// class
// ------------------------------------------------------- >

public abstract class AbstractScreenLauncher : MonoBehaviour
{
	// --------------------
	// engine side
	// --------------------

	public event Action<AbstractScreenLauncher> ScreenReady;

	// --------------------
	// Overrides Unity global functions
	// 
	// --------------------
	void OnDestroy()
	{
		// Clearing the event stops listeners from keeping references to this destroyed launcher.
		ScreenReady = null;
		Destroy();
	}

	void Awake()
	{
		OnAwake();
	}

	void Start()
	{
		OnStart();
		PrepareScreen();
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

	protected virtual void PrepareScreen()
	{
		RaiseScreenReady();
	}

	protected void RaiseScreenReady()
	{
		if ( ScreenReady != null ) { ScreenReady( this ); }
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
