using System;
using UnityEngine;
using BelmeZa;

/// <summary>
/// Controller of a popup shown by PopupManager. It gets its AbstractPopupData as init infos;
/// ClosePopup hides the popup and gives the answer to PopupData.PopupClosedCallback.
/// </summary>
public abstract class BasePopupController : BaseController
{
	private bool mIsClosed;

	public AbstractPopupData PopupData { get; private set; }

	public override void InitInfos(object aInfos)
	{
		base.InitInfos(aInfos);
		PopupData = aInfos as AbstractPopupData;
	}

	protected override void Destroy()
	{
		// A popup destroyed without closing (e.g. by a level change) is no longer active.
		if (PopupManager.IsInstantiated)
		{
			PopupManager.Instance.OnPopupClosed(this);
		}
	}

	/// <summary>
	/// Closes without a user answer.
	/// </summary>
	public void ClosePopup()
	{
		ClosePopup(EPopupResponse.None);
	}

	/// <summary>
	/// Hides the popup (unless its data keeps it open), then calls the closed callback with the
	/// answer. A popup closes once; later calls do nothing.
	/// </summary>
	public virtual void ClosePopup(EPopupResponse aUserResponse)
	{
		if (mIsClosed)
		{
			return;
		}

		bool lIsKeptOpen = PopupData != null && PopupData.IsKeptOpen;
		if (!lIsKeptOpen)
		{
			mIsClosed = true;

			if (PopupManager.IsInstantiated)
			{
				PopupManager.Instance.OnPopupClosed(this);
			}
			HideScreen();
		}

		if (PopupData != null && PopupData.PopupClosedCallback != null)
		{
			PopupData.PopupClosedCallback(new PopupResponse(aUserResponse, this));
		}
	}

	/// <summary>
	/// Closes behind the default transition: the transition plays in, the popup closes, then it
	/// plays out and goes away.
	/// </summary>
	public void ClosePopupWithTransition(EPopupResponse aUserResponse)
	{
		ConManScreenManager.Instance.ShowScreen(EScreen.TransitionDefault, (UIScreen aTransitionScreen) =>
		{
			AbstractTransition lTransition = aTransitionScreen.GetComponent<AbstractTransition>();
			lTransition.PlayInAnimation(aIn =>
			{
				ClosePopup(aUserResponse);
				aIn.PlayOutAnimation(aOut => ConManScreenManager.Instance.HideScreen(aTransitionScreen));
			});
		});
	}

	/// <summary>
	/// The back button closes the popup by default.
	/// </summary>
	public virtual bool ExecuteBackButton()
	{
		ClosePopup(EPopupResponse.Close);
		return true;
	}
}
