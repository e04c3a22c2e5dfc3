/*
 * Attaches a clickable convention notification to its GameObject. SetNotification posts an alert
 * and a banner. A click opens the dialog that Start found by mReferenceIdForDialog, then runs the
 * optional callback. The notification is removed when GameEventEnded is called or the object is
 * destroyed.
 */
using System;
using com.garrarel.conman.dialog.type;
using allalor.conman.input;
using allalor.localization.driver.messaging;
using BelmeZa;
using BelmeZa.Extension;
using UnityEngine;

public class MarcoPoloSearcher : MonoBehaviour
{
	public MarcoPoloController			Controller;
	ConventionNotificationInfo			Notification;

	Action								mClickedCallback;
	Dialog mDialog;
	public int mReferenceIdForDialog = 1;

	void Start()
	{
		Controller 						= GetComponent<MarcoPoloController>();
		var lDialogList = TemplateManager.Instance.GetTemplateListByType<Dialog>();
		mDialog = lDialogList.Find(x => x.referenceId == mReferenceIdForDialog);
	}

	public void SetNotification(LocalizationId aLocalizationId)
	{


		Notification = new ConventionNotificationInfo(OnLostAndFoundFinderNotificationClicked, false);
		Notification.SetNotificationAlert(gameObject);

		Notification.SetNotificationBanner(aLocalizationId, 3.0f);

		ConventionNotificationManager.Instance.AddNotification(Notification, false);
	}

	void OnDestroy()
	{
		GameEventEnded();
	}

	public void SetClickEventCallback(Action aCallBack)
	{
		// Only one callback is kept, and a later call replaces it.
		mClickedCallback = aCallBack;
	}

	void OnLostAndFoundFinderNotificationClicked()
	{
		DisplayInformationPopup();

		if(mClickedCallback != null)
		{
			mClickedCallback();
		}
		
	}

	void DisplayInformationPopup()
	{
		DialogModule.Instance.StartDialog(mDialog.referenceId);
	}


	public void GameEventEnded()
	{
		// Close notification
		RemoveNotification();
	}

	void RemoveNotification()
	{
		if(Notification == null)
		{
			return;
		}
		// OnDestroy also routes here, so the manager may already be gone during teardown.
		if(ConventionNotificationManager.IsInstantiated)
			ConventionNotificationManager.Instance.RemoveNotification(Notification);
	}

}
