using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

/// <summary>
/// Shows popups: the popup's screen is found in the screen map by its data's EScreen and shown on
/// the data's TargetLayer (or the map's layer), with the data as its init infos. The popup's
/// controller gives the answer back through the data's PopupClosedCallback. Keeps the popups that
/// are open (or still loading).
/// </summary>
public partial class PopupManager : MonoSingleton<PopupManager>
{
	/// <summary>
	/// Data for a popup shown by its screen type alone.
	/// </summary>
	private class ScreenPopupData : AbstractPopupData
	{
		private readonly EScreen mPopupType;

		public ScreenPopupData(EScreen aPopupType)
		{
			mPopupType = aPopupType;
		}

		public override EScreen GetPopupType()
		{
			return mPopupType;
		}
	}

	private class ActivePopup
	{
		public AbstractPopupData m_Data;
		public BasePopupController m_Controller;
		public bool m_IsCloseRequested;
	}

	private readonly List<ActivePopup> mActivePopupList = new List<ActivePopup>();

	protected override void Init()
	{
	}

	protected void OnDestroy()
	{
		mActivePopupList.Clear();
		base.OnDestroy();
	}

	#region Public Methods & Properties

	/// <summary>
	/// Popups shown and not closed yet, those still loading included.
	/// </summary>
	public int ActivePopupsCount
	{
		get { return mActivePopupList.Count; }
	}

	public void ShowPopup(EScreen aPopupType)
	{
		ShowPopup(new ScreenPopupData(aPopupType));
	}

	public void ShowPopup(EScreen aPopupType, Action<PopupResponse> aPopupClosedCallback)
	{
		ShowPopup(new ScreenPopupData(aPopupType) { PopupClosedCallback = aPopupClosedCallback });
	}

	public void ShowPopup(EScreen aPopupType, Action<UIScreen> aScreenLoadedCallback)
	{
		ShowPopup(new ScreenPopupData(aPopupType) { ScreenLoadedCallback = aScreenLoadedCallback });
	}

	public void ShowPopup(AbstractPopupData aPopupData)
	{
		ScreenData lScreenData = GetPopupScreenData(aPopupData.GetPopupType());
		if (ScreenData.IsNullOrEmpty(ref lScreenData))
		{
			Debug.LogError(string.Format("PopupManager.ShowPopup - The popup {0} is not in the screen map.", aPopupData.GetPopupType()));
			return;
		}

		ActivePopup lActivePopup = new ActivePopup { m_Data = aPopupData };
		mActivePopupList.Add(lActivePopup);

		ScreenManager.Layer lLayer = aPopupData.TargetLayer ?? lScreenData.Layer;
		ConManScreenManager.Instance.ShowScreen(lScreenData.Screen, aPopupData, (UIScreen aScreen) => OnPopupLoaded(lActivePopup, aScreen), lLayer, 0, false);
	}

	/// <summary>
	/// Tells that something went wrong; the answer goes to the callback.
	/// </summary>
	public void DisplayGenericError(Action<PopupResponse> aPopupClosedCallback)
	{
		ShowPopup(new GenericMessagePopupData
		{
			TitleText = EAppStringId.GetString(EAppStringId.App_Asset_Bundles_Template_Error_Title),
			MessageText = EAppStringId.GetString(EAppStringId.App_Asset_Bundles_Template_Error_Message),
			ButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay),
			IsDuringLoading = true,
			PopupClosedCallback = aPopupClosedCallback,
		});
	}

	/// <summary>
	/// Closes every open popup of that type (one still loading closes once it is loaded).
	/// </summary>
	public void ClosePopupByType(EScreen aPopupType)
	{
		foreach (ActivePopup lActivePopup in mActivePopupList.ToArray())
		{
			if (lActivePopup.m_Data.GetPopupType() != aPopupType)
			{
				continue;
			}

			if (lActivePopup.m_Controller != null)
			{
				lActivePopup.m_Controller.ClosePopup(EPopupResponse.Close);
			}
			else
			{
				lActivePopup.m_IsCloseRequested = true;
			}
		}
	}

	public ScreenData GetPopupScreenData(EScreen aPopupType)
	{
		return ConManScreenManager.Instance.GetScreenData(aPopupType);
	}

	/// <summary>
	/// Called by the popup when it closes or goes away.
	/// </summary>
	public void OnPopupClosed(BasePopupController aController)
	{
		mActivePopupList.RemoveAll(aActivePopup => aActivePopup.m_Controller == aController
			|| (aActivePopup.m_Controller == null && aActivePopup.m_Data == aController.PopupData));
	}

	#endregion

	#region Private Methods

	private void OnPopupLoaded(ActivePopup aActivePopup, UIScreen aScreen)
	{
		aActivePopup.m_Controller = aScreen as BasePopupController;
		if (aActivePopup.m_Controller == null)
		{
			// A plain screen shown as a popup has no close to wait for.
			mActivePopupList.Remove(aActivePopup);
		}

		if (aActivePopup.m_Data.ScreenLoadedCallback != null)
		{
			aActivePopup.m_Data.ScreenLoadedCallback(aScreen);
		}

		if (aActivePopup.m_IsCloseRequested && aActivePopup.m_Controller != null)
		{
			aActivePopup.m_Controller.ClosePopup(EPopupResponse.Close);
		}
	}

	#endregion
}
