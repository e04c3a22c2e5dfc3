/*
 * Controls the menu shown for a sick-guy event: Initialize binds it to a SickGuyController, keeps
 * the camera on that controller, and listens for event completion and screen taps. Every exit goes
 * through Close, which stops following, drops the tap listener, raises MenuClosed and removes the
 * HUD.
 */
using System;
using BelmeZa;
using UnityEngine;
using allalor.conman.input;

public class SickGuyCompleteMenuController : BaseController<SickGuyCompleteMenuView>
{
	private SickGuyController mSickGuyController;

	public event Action MenuClosed;

	public event Action EventRushConfirmed;

	private void RaiseMenuClosed()
	{
		if (this.MenuClosed != null)
		{
			this.MenuClosed();
		}
	}

	private void RaiseRushEventConfirmed()
	{
		if (this.EventRushConfirmed != null)
		{
			this.EventRushConfirmed();
		}
	}

	public void Initialize(SickGuyController aSickGuyController)
	{
		mSickGuyController = aSickGuyController;
		mSickGuyController.GameEvent.Completed += OnGameEventCompleted;
		CameraUtil.StartFollowing(mSickGuyController);
		View.GameEvent = aSickGuyController.GameEvent;
		MonoSingleton<InputManager>.Instance.OnDown += HandleClickDown;
	}

	private void OnGameEventCompleted(AbstractGameEvent aGameEvent)
	{
		// Unsubscribes itself so that completion triggers Close only once.
		mSickGuyController.GameEvent.Completed -= OnGameEventCompleted;
		Close();
	}

	public void Close()
	{
		CameraUtil.StopFollowing(mSickGuyController);
		if (MonoSingleton<InputManager>.IsInstantiated)
		{
			MonoSingleton<InputManager>.Instance.OnDown -= HandleClickDown;
		}
		RaiseMenuClosed();
		if (MonoSingleton<HUDManager>.IsInstantiated)
		{
			MonoSingleton<HUDManager>.Instance.RemoveHud(EScreen.HudSickGuyCompleteMenu);
		}
	}

	protected override void Destroy()
	{
	}

	public void RushEventConfirmed()
	{
		// Rush listeners run before MenuClosed, because Close comes after.
		RaiseRushEventConfirmed();
		Close();
	}

	private void HandleClickDown(TouchInfo aToucheInfo)
	{
		// Closes on a tap outside the GUI, or on GUI that has no SickGuyCompleteMenuController
		// above it.
		if (!aToucheInfo.m_IsOverGUI || aToucheInfo.m_UIHit.GetComponentInParent<SickGuyCompleteMenuController>() == null)
		{
			Close();
		}
	}
}
