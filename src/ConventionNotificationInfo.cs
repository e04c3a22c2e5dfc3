/*
 * Describes one convention notification for whatever code displays it. It holds the resource
 * location of the notification prefab, an optional click callback, an optional alert tied to a
 * target object, an optional banner with its text and display time, an image name and a phone icon
 * type. Callers build it with either constructor and then turn on each optional part with its
 * setter.
 */
using System;
using com.garrarel.conman.dialog.type;
using Allalor;
using Allalor.ConMan;
using BelmeZa;
using JetBrains.Annotations;
using UnityEngine;

public class ConventionNotificationInfo
{
	public const string NOTIFICATION_PREFAB_PATH = "Prefabs/ConventionNotifications";

	public const string NOTIFICATION_PREFAB_NAME = "ConventionNotification";

	public Action NotificationClickedTrigger;

	public bool RemoveNotificationAfterTriggerCalled;

	public GameObject NotificationTarget;

	public int TargetSpecificId;

	public bool ShowAlert;

	public bool ShowButton;

	/// <summary>
	/// Default offset of (0, 2) used for the alert, which is shown only once SetNotificationAlert
	/// has set ShowAlert.
	/// </summary>
	public Vector2 AlertOffset = new Vector2(0f, 2f);

	public float AlertHeightPercentage = 0.1f;

	public bool IsAlienNotification;

	public bool IsFairyGuyNotification;

	public bool ShowBanner;

	public global::allalor.localization.driver.messaging.LocalizationId BannerText;

	/// <summary>
	/// Default of 2 applies only if BannerShowTime is set directly; the one-argument
	/// SetNotificationBanner overload passes 3 instead.
	/// </summary>
	public float BannerShowTime = 2f;

	public EPhoneNotificationIconType PhoneNotificationIcon;

	[UsedImplicitly]
	public string NotificationImageName { get; private set; }

	[UsedImplicitly]
	public BelmeZa.RData NotificationPrefabRData { get; private set; }

	public ConventionNotificationInfo(bool closeNotififAverActionTriggered = true)
	{
		// Both constructors build the same RData from literals equal to NOTIFICATION_PREFAB_PATH
		// and NOTIFICATION_PREFAB_NAME, loaded as a GameObject, so the two constants and these
		// literals must be changed together.
		NotificationPrefabRData = new BelmeZa.RData("Prefabs/ConventionNotifications", "ConventionNotification", typeof(GameObject));
		// Defaults to true, meaning the notification should be removed once its click trigger has
		// run.
		RemoveNotificationAfterTriggerCalled = closeNotififAverActionTriggered;
	}

	public ConventionNotificationInfo(Action onClickedTrigger, bool aIsNotificationClosedAfterTrigger = true)
	{
		NotificationPrefabRData = new BelmeZa.RData("Prefabs/ConventionNotifications", "ConventionNotification", typeof(GameObject));
		NotificationClickedTrigger = onClickedTrigger;
		RemoveNotificationAfterTriggerCalled = aIsNotificationClosedAfterTrigger;
	}

	[UsedImplicitly]
	public void SetNotificationBanner(global::allalor.localization.driver.messaging.LocalizationId bannerText)
	{
		SetNotificationBanner(bannerText, 3f);
	}

	public void SetNotificationBanner(global::allalor.localization.driver.messaging.LocalizationId bannerText, float bannerLifeTime)
	{
		ShowBanner = true;
		BannerText = bannerText;
		BannerShowTime = bannerLifeTime;
	}

	public void SetNotificationAlert(GameObject targetObject)
	{
		// A null target is ignored, so ShowAlert and any earlier NotificationTarget stay as they
		// were.
		if (targetObject != null)
		{
			ShowAlert = true;
			NotificationTarget = targetObject;
		}
	}

	public void SetNotificationImageIcon(string imageName)
	{
		// Null or empty names are ignored, keeping any image name set before.
		if (!string.IsNullOrEmpty(imageName))
		{
			NotificationImageName = imageName;
		}
	}

	public void SetNotificationPhoneIconType(EPhoneNotificationIconType newType)
	{
		PhoneNotificationIcon = newType;
	}
}
