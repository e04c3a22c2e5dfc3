/*
 * Tracks the hub's notifications along three paths: alert objects placed under the notification
 * screen, banners queued on that screen, and per-category counters that a coroutine pushes to the
 * cellphone, showdown and inventory-tray HUD icons every frame. Floor-object notifications are
 * also stored in the active save state. The floor-object counter is seeded from those entries once
 * the save state has loaded, then raised and lowered by the add and remove methods. The class also
 * spawns notification bubbles from a prefab loaded in Init, optionally registering each under a
 * caller id so PopNotification can hand it back once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using BelmeZa;
using Allalor.ConMan.Tutorial;
using UnityEngine;

/// <summary>
/// this class controls what notifications should pops up in the hub.
/// if it is time to show a notification it will create one using ConventionNotificationAlert.
/// </summary>

public class ConventionNotificationManager : MonoSingleton<ConventionNotificationManager>
{
    /// <summary>
    /// Raised after a floor-object add stores a new entry, and after every floor-object removal,
    /// including removals that matched nothing; a duplicate add does not raise it.
    /// </summary>
    public event System.Action FloorObjectNotificationUpdated;

    //Model data
    private RData mNotificationBubbleRData;
    /// <summary>
    /// Kept so OnDestroy can stop the icon loop started in Init.
    /// </summary>
    private Coroutine PhoneNotificationIconsCoroutine;
    /// <summary>
    /// Pending count per icon category; Init seeds all four categories with 0, so indexing with any
    /// of them never misses. None has no key, and AddNotification returns before indexing with it.
    /// </summary>
    private Dictionary<EPhoneNotificationIconType, int> mPhoneNotifications;
    /// <summary>
    /// Bubbles registered by caller id; Dictionary.Add throws on a duplicate key, so an id must be
    /// popped before it is reused.
    /// </summary>
    private Dictionary<object, NotificationBubble>      mNotifications;

    /// <summary>
    /// Alerts currently on screen, at most one per NotificationTarget because AddNotification skips
    /// targets already present.
    /// </summary>
    public List<ConventionNotificationAlert> ActiveNotifications { get; private set; }

    public ConventionNotificationScreenController NotificationScreen { get; private set; }


    protected override void Init()
    {
        ActiveNotifications = new List<ConventionNotificationAlert>();

        // Requests the screen before anything calls AddNotification or RemoveNotification, which
        // both use NotificationScreen.
        ShowNotificationConsole();
        mPhoneNotifications = new Dictionary<EPhoneNotificationIconType, int>(EnumComparer.PhoneNotificationEnumComparer)
            {
                {EPhoneNotificationIconType.Mission, 0},
                {EPhoneNotificationIconType.DailyReward, 0},
                {EPhoneNotificationIconType.FloorObject, 0},
                {EPhoneNotificationIconType.CollectibleOffice, 0}
            };
        mNotifications = new Dictionary<object, NotificationBubble>();
        // Either path ends in OnSaveStateLoaded, so the floor-object counter is seeded whether the
        // save loads before or after this manager.
        if (!SaveModule.Instance.IsSaveStateLoaded)
        {
            SaveModule.Instance.SaveStateLoaded += OnSaveStateLoaded;
        }
        else
        {
            // Calling the handler directly is harmless because it only unsubscribes and never
            // needs the event.
            OnSaveStateLoaded(SaveModule.Instance.ActiveSaveState);
        }
        
        // Started once here and stopped in OnDestroy; it runs for the manager's whole lifetime.
        PhoneNotificationIconsCoroutine = StartCoroutine(PhoneIconCoroutine());

        mNotificationBubbleRData = ResourceModule.Instance.Bubble.GetNotificationBubblePrefabRData();
        mNotificationBubbleRData.Load();
    }

    private void OnSaveStateLoaded(GenericSaveState aSaveState)
    {
        // Unsubscribing first makes the handler run at most once per subscription.
        SaveModule.Instance.SaveStateLoaded -= OnSaveStateLoaded;
        // A missing list is replaced so the later Any, Add and RemoveAll calls on
        // NotificationDataList have a list to work on.
        if (aSaveState.NotificationDataList == null)
        {
            aSaveState.NotificationDataList = new List<AbstractNotificationData>();
        }
        else
        {
            // Each persisted floor-object entry adds one to the badge, e.g. three saved entries
            // make the count 3.
            mPhoneNotifications[EPhoneNotificationIconType.FloorObject] += aSaveState.NotificationDataList.CountAll(data => data is FloorObjectNotificationData);
        }
    }


    // Update is called once per frame
    public void Update()
    {

    }

    // Deconstructing or cleaning up
    public void OnDestroy()
    {
        // Destroys each alert before clearing the list.
        ActiveNotifications.ForEach(Object.Destroy);
        ActiveNotifications.Clear();

        if (PhoneNotificationIconsCoroutine != null)
        {
            StopCoroutine(PhoneNotificationIconsCoroutine);
        }

        mPhoneNotifications.Clear();

        mNotificationBubbleRData.Dispose();

        // Skipped when the save module is already gone, so teardown order between the two
        // singletons does not matter.
        if (SaveModule.IsInstantiated)
        {
            SaveModule.Instance.SaveStateLoaded -= OnSaveStateLoaded;
        }
    }

    /// <summary>
    /// Returns false only when an ongoing scripted tutorial blocks it and no bypass is requested;
    /// otherwise it returns true, even when the alert or floor-object entry already existed.
    /// </summary>
    public bool AddNotification(ConventionNotificationInfo notificationInfo, bool bypassTutorialRestriction = false)
    {
        if (!bypassTutorialRestriction && TutorialModule.Instance.ScriptedTutorialAsset && TutorialModule.Instance.ScriptedTutorialAsset.TutorialIsOngoing)
        {
            return false;
        }
        if (notificationInfo.ShowAlert)
        {
            var lbAlreadyExist = false;
            // Looks for an alert with the same NotificationTarget; a match, including two null
            // targets, suppresses a new alert.
            for (int lNotificationIndex = 0, lNotificationCount = ActiveNotifications.Count; lNotificationIndex < lNotificationCount; ++lNotificationIndex)
            {
                ConventionNotificationAlert lNotification         = ActiveNotifications[lNotificationIndex];
                if (lNotification.Info.NotificationTarget != notificationInfo.NotificationTarget)
                {
                    continue;
                }
                lbAlreadyExist = true;
                break;
            }

            if (!lbAlreadyExist)
            {
                ConventionNotificationAlert lConventionNotification =
                    ((GameObject)Object.Instantiate(notificationInfo.NotificationPrefabRData.target))
                        .GetComponent<ConventionNotificationAlert>();
                // SetParent keeps world transforms by default, so the scale is reset to one
                // afterwards.
                lConventionNotification.transform.SetParent(NotificationScreen.NotificationContainer.transform);
                lConventionNotification.RectTransform.localScale = Vector3.one;
                lConventionNotification.SetNotificationInformation(notificationInfo);
                ActiveNotifications.Add(lConventionNotification);
            }
        }

        if (notificationInfo.ShowBanner)
        {
            NotificationScreen.AddBannerNotification(notificationInfo);
        }

        EPhoneNotificationIconType phoneNotification = notificationInfo.PhoneNotificationIcon;
        switch (phoneNotification)
        {
            // No icon category means no counter change and no sound.
            case EPhoneNotificationIconType.None:
                return true;
            // Floor-object notifications are deduplicated by TargetSpecificId against the save
            // state; adding id 7 twice leaves one entry and a count of 1, and the second call
            // returns before the sound.
            case EPhoneNotificationIconType.FloorObject:
                if (SaveModule.Instance.ActiveSaveState.NotificationDataList.Any(data =>
                {
                    FloorObjectNotificationData floorObjectNotification = data as FloorObjectNotificationData;
                    if (floorObjectNotification == null)
                    {
                        return false;
                    }

                    return floorObjectNotification.ReferenceIdentifier == notificationInfo.TargetSpecificId;
                }))
                {
                    return true;
                }

                SaveModule.Instance.ActiveSaveState.NotificationDataList.Add(new FloorObjectNotificationData {ReferenceIdentifier = notificationInfo.TargetSpecificId});
                RaiseFloorObjectNotificationUpdated();
                break;
        }


        // Mission, daily-reward and collectible-office categories are not deduplicated: three
        // Mission adds give a badge of 3.
        mPhoneNotifications[notificationInfo.PhoneNotificationIcon]++;

        ConManAudioManager.Instance.PlaySFX("sfx_ui_notificationCellphone");

        return true;
    }

    /// <summary>
    /// Returns the bubble registered under id and forgets it, so a second pop of the same id
    /// returns null.
    /// </summary>
    public NotificationBubble PopNotification(object id)
    {
        if (mNotifications.ContainsKey(id))
        {
            NotificationBubble result = mNotifications[id];
            mNotifications.Remove(id);

            return result;
        }
        return null;
    }

    /// <summary>
    /// Matches the alert by its Info rather than by target, as AddNotification does; the banner
    /// removal runs whether or not an alert was found.
    /// </summary>
    public void RemoveNotification(ConventionNotificationInfo notificationToRemove)
    {
        ConventionNotificationAlert targetNotification = null;
        for (int lNotificationIndex = 0, lNotificationCount = ActiveNotifications.Count; lNotificationIndex < lNotificationCount; ++lNotificationIndex)
        {
            ConventionNotificationAlert lNotification = ActiveNotifications[lNotificationIndex];
            if (lNotification.Info != notificationToRemove)
            {
                continue;
            }
            targetNotification = lNotification;
            break;
        }

        if (targetNotification)
        {
            ActiveNotifications.Remove(targetNotification);
            Object.Destroy(targetNotification.gameObject);
        }

        NotificationScreen.RemoveBannerNotification(notificationToRemove);
    }

    

    public void ShowNotificationConsole()
    {
        // NotificationScreen is assigned only when the HUD manager invokes this callback.
        HUDManager.Instance.DisplayHud(EScreen.ConventionNotification, screen =>
        {
            NotificationScreen = screen as ConventionNotificationScreenController;
        });
    }

    /// <summary>
    /// Converts a world position to screen pixels and returns true only if a uiWidth by uiHeight
    /// box starting there fits on screen; on a 1920-pixel-wide screen, x 1900 with uiWidth 40
    /// reaches 1940 and returns false.
    /// </summary>
    public static bool IsObjectOnScreen(Vector3 targetScreenPosition, float uiWidth = 0, float uiHeight = 0)
    {
        Vector2 objectPosition    = CameraUtil.CameraTarget.Camera.WorldToScreenPoint(targetScreenPosition);
        return !(objectPosition.x < 0.0f || objectPosition.y < 0.0f || objectPosition.x + uiWidth > Screen.width || objectPosition.y + uiHeight > Screen.height);
    }

    /// <summary>
    /// Clears the badge for one category; for floor objects it also deletes every persisted
    /// floor-object entry and raises the event.
    /// </summary>
    public void RemoveNotificationOfType(EPhoneNotificationIconType typeToRemove)
    {
        mPhoneNotifications[typeToRemove] = 0;
        if (typeToRemove != EPhoneNotificationIconType.FloorObject)
        {
            return;
        }

        SaveModule.Instance.ActiveSaveState.NotificationDataList.RemoveAll(data => data is FloorObjectNotificationData);
        RaiseFloorObjectNotificationUpdated();
    }

    /// <summary>
    /// Sums the entries removed for each id and subtracts that from the badge; a repeated id
    /// removes nothing the second time, so it counts once.
    /// </summary>
    public void RemoveFloorObjectNotification(List<int> aSpecificIdList)
    {
        int amount = 0;
        aSpecificIdList.ForEach(id =>
        {
            amount += SaveModule.Instance.ActiveSaveState.NotificationDataList.RemoveAll(data =>
            {
                FloorObjectNotificationData floorObjectNotification = data as FloorObjectNotificationData;
                if (floorObjectNotification == null)
                {
                    return false;
                }

                return floorObjectNotification.ReferenceIdentifier == id;
            });
        });
        mPhoneNotifications[EPhoneNotificationIconType.FloorObject] -= amount;
        RaiseFloorObjectNotificationUpdated();
    }

    /// <summary>
    /// Subtracts only the number of entries actually removed, so an unknown id leaves the count
    /// unchanged.
    /// </summary>
    public void RemoveFloorObjectNotification(int aSpecificId)
    {
        int amount = SaveModule.Instance.ActiveSaveState.NotificationDataList.RemoveAll(data =>
        {
            FloorObjectNotificationData floorObjectNotification = data as FloorObjectNotificationData;
            if (floorObjectNotification == null)
            {
                return false;
            }

            return floorObjectNotification.ReferenceIdentifier == aSpecificId;
        });
        mPhoneNotifications[EPhoneNotificationIconType.FloorObject] -= amount;
        RaiseFloorObjectNotificationUpdated();
    }

    private void RaiseFloorObjectNotificationUpdated()
    {
        if (FloorObjectNotificationUpdated != null)
        {
            FloorObjectNotificationUpdated();
        }
    }
    
    /// <summary>
    /// Same as the typed overload with the Gift bubble type.
    /// </summary>
    public void SpawnNotificationBubble(Transform target, Transform aBubbleContainer, System.Action<Vector3> callback, System.Action<NotificationBubble> aNotificationBubble, object id = null)
    {
        SpawnNotificationBubble(target, aBubbleContainer, callback, GameEnums.ENotificationBubble.Gift, aNotificationBubble, id);
    }

    /// <summary>
    /// When the prefab is not loaded yet, it defers to a coroutine, and aNotificationBubble is
    /// invoked in a later frame instead of before this method returns.
    /// </summary>
    public void SpawnNotificationBubble(Transform target, Transform aBubbleContainer, System.Action<Vector3> callback, GameEnums.ENotificationBubble aType, System.Action<NotificationBubble> aNotificationBubble, object id = null)
    {
        if (!mNotificationBubbleRData.IsLoaded)
        {
            StartCoroutine(SpawnNotificationBubbleRoutine(target, aBubbleContainer, callback, aType, aNotificationBubble, id));
            return;
        }
        NotificationBubble notificationBubble;
        // Spawned at the target's position with no rotation; Initialize then receives the target
        // and container.
        GameObject go = Object.Instantiate(mNotificationBubbleRData.target, target.position, Quaternion.identity) as GameObject;

        notificationBubble = go.GetComponent<NotificationBubble>();
        notificationBubble.Initialize(target, aBubbleContainer, callback, aType);
        // Every spawned bubble reports collection to the reward module.
        notificationBubble.Collected += RewardModule.Instance.OnCollectableRewardCollected;

        // The caller receives the bubble before it is registered under id.
        aNotificationBubble(notificationBubble);

        if (id != null)
        {
            mNotifications.Add(id, notificationBubble);
        }
    }

    /// <summary>
    /// Waits for the prefab load if needed, then performs the same spawn, subscription, callback
    /// and registration steps as the immediate path.
    /// </summary>
    private IEnumerator SpawnNotificationBubbleRoutine(Transform target, Transform aBubbleContainer, System.Action<Vector3> callback, GameEnums.ENotificationBubble aType, System.Action<NotificationBubble> aNotificationBubbleReturn, object id = null)
    {
        if (!mNotificationBubbleRData.IsLoaded)
        {
            yield return mNotificationBubbleRData.Load();
        }

        NotificationBubble notificationBubble;
        GameObject go = Object.Instantiate(mNotificationBubbleRData.target, target.position, Quaternion.identity) as GameObject;
        
        notificationBubble = go.GetComponent<NotificationBubble>();
        notificationBubble.Initialize(target, aBubbleContainer, callback, aType);
        notificationBubble.Collected += RewardModule.Instance.OnCollectableRewardCollected;

        aNotificationBubbleReturn(notificationBubble);

        if (id != null)
        {
            mNotifications.Add(id, notificationBubble);
        }
    }

    /// <summary>
    /// Polls at the end of every frame and mirrors the counters onto whichever HUD screens
    /// currently exist, showing an icon with its amount when the count is positive and hiding it
    /// otherwise.
    /// </summary>
    IEnumerator PhoneIconCoroutine()
    {
        WaitForEndOfFrame eof = new WaitForEndOfFrame();

        while (true)
        {
            // A missing cellphone HUD skips the mission icon for this frame without stopping the
            // loop.
            CellphoneHudController cellPhoneHudController = (CellphoneHudController)HUDManager.Instance.GetHudScreen(EScreen.HudCellphone);
            if (cellPhoneHudController)
            {
                if (mPhoneNotifications[EPhoneNotificationIconType.Mission] > 0)
                {
                    cellPhoneHudController.ShowMissionNotificationIcon();
                    cellPhoneHudController.SetMissionNotificationAmount(mPhoneNotifications[EPhoneNotificationIconType.Mission]);
                }
                else
                {
                    cellPhoneHudController.HideMissionNotificationIcon();
                }
            }

            ShowdownHUDController ShowdownHudController = (ShowdownHUDController)HUDManager.Instance.GetHudScreen(EScreen.HudShowdown);
            if (ShowdownHudController)
            {
                if (mPhoneNotifications[EPhoneNotificationIconType.DailyReward] > 0)
                {
                    ShowdownHudController.ShowDailyRewardNotificationIcon();
                    ShowdownHudController.SetDailyRewardNotificationAmount(mPhoneNotifications[EPhoneNotificationIconType.DailyReward]);
                }
                else
                {
                    ShowdownHudController.HideDailyRewardNotificationIcon();
                }

                if (mPhoneNotifications[EPhoneNotificationIconType.CollectibleOffice] > 0)
                {
                    ShowdownHudController.ShowCollectibleOfficeNotificationIcon();
                    ShowdownHudController.SetCollectibleOfficeNotificationAmount(mPhoneNotifications[EPhoneNotificationIconType.CollectibleOffice]);
                }
                else
                {
                    ShowdownHudController.HideCollectibleOfficeNotificationIcon();
                }

                // The floor-object icon is on the inventory tray but is refreshed only inside this
                // branch, so it updates only while the showdown HUD exists.
                if (mPhoneNotifications[EPhoneNotificationIconType.FloorObject] > 0)
                {
                    ConventionEditorModule.Instance.InventoryTrayHUD.ShowFloorObjectNotificationIcon();
                    ConventionEditorModule.Instance.InventoryTrayHUD.SetFloorObjectNotificationAmount(mPhoneNotifications[EPhoneNotificationIconType.FloorObject]);
                }
                else
                {
                    ConventionEditorModule.Instance.InventoryTrayHUD.HideFloorObjectNotificationIcon();
                }
            }
            yield return eof;
        }
    }
}
