/*
 * Drives the screen's notification banner: AddBannerNotification queues infos, and a per-frame
 * coroutine started in Start takes the head of the queue, fades it in, keeps it for its
 * BannerShowTime, then dequeues it and fades out before taking the next. Clicking the banner runs
 * its trigger, or first makes the camera follow its target when that target is off screen.
 * Edit-mode toggles move the banner between the normal and level-editor containers and show or
 * hide the alert container.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach this script to the notification UI prefab to register member variables to script
/// </summary>

public class ConventionNotificationScreenController : UIScreen
{
    #region Editor variables
    //NotificationBanner variables
    //Banner Container EditorObjects
    public CanvasGroup NotificationBanner;
    
    public ImageIgloo NotificationBannerImage;
    public Text       NotificationBannerText;
    public Button     NotificationButton;

    //Notification container
    public RectTransform NotificationContainer;
    public Button        BannerButtonTrigger;
    public Text          BannerNotificationAmount;
    public CanvasGroup   NotificationCanvasGroup;

    public CanvasGroup NormalBannerContainer;
    public CanvasGroup LevelEditorBannerContainer;

    #endregion
    /// <summary>
    /// Started in Start and stopped in OnDestroy.
    /// </summary>
    private Coroutine BannerBehaviorCoroutine;

    /// <summary>
    /// FIFO queue whose head is the banner being shown; the head leaves the queue only in the
    /// BannerShown state once its time has elapsed.
    /// </summary>
    private List<ConventionNotificationInfo> BannerQueue = new List<ConventionNotificationInfo>();
    private BannerBehaviorState BannerState;
    /// <summary>
    /// Time.time at which the head banner became fully visible; clicks and removals overwrite it to
    /// end the display early.
    /// </summary>
    private float               BannerStartShownTime;

    // Use this for initialization
    public void Awake()
    {
        BannerQueue      = new List<ConventionNotificationInfo>();
        BannerState      = BannerBehaviorState.Idle;
        BannerStartShownTime   = Time.time;
        // Subscribed here and unsubscribed in OnDestroy.
        ConventionEditorModule.Instance.ToggleEditModeEventDelegate += OnToggleEditMode;
    }

    public void Start()
    {
        BannerBehaviorCoroutine = StartCoroutine(BannerBehaviour());
    }
    // On destroy, stop the banner coroutine and unsubscribe from edit mode changes
    public void OnDestroy()
    {
        StopCoroutine(BannerBehaviorCoroutine);
        ConventionEditorModule.Instance.ToggleEditModeEventDelegate  -= OnToggleEditMode;
    }

    public void SetNotificationBannerText(string bannerText)
    {
        if (NotificationBannerText)
        {
            NotificationBannerText.text = bannerText;
        }
    }

    public void SetNotificationBannerImage(string imageName)
    {
        if (NotificationBannerImage)
        {
            NotificationBannerImage.SpriteName = imageName;
        }
    }

    /// <summary>
    /// Queues each info at most once.
    /// </summary>
    public void AddBannerNotification(ConventionNotificationInfo newNotification)
    {
        if (!BannerQueue.Contains(newNotification))
        {
            BannerQueue.Add(newNotification);
        }
    }

    /// <summary>
    /// A queued banner that is not the head is removed directly and true is returned. The head is
    /// being shown, so its start time is pushed back by its own BannerShowTime instead. The check
    /// then becomes Time.time plus BannerShowTime greater than BannerShowTime, which holds once
    /// game time has passed zero, and the coroutine dequeues it on its next BannerShown frame while
    /// this call returns false.
    /// </summary>
    public bool RemoveBannerNotification(ConventionNotificationInfo notificationToRemove)
    {
        if (BannerQueue.Contains(notificationToRemove))
        {
            if (BannerQueue.IndexOf(notificationToRemove) == 0)
            {
                BannerStartShownTime = -BannerQueue[0].BannerShowTime;
            }
            else
            {
                return BannerQueue.Remove(notificationToRemove);
            }
        }
        return false;
    }

    /// <summary>
    /// Cycle: Idle, then ShowingBanner, then BannerShown, then HidingBanner, then back to Idle.
    /// </summary>
    private enum BannerBehaviorState
    {
        Idle,
        BannerShown,
        ShowingBanner,
        HidingBanner
    }

    private IEnumerator BannerBehaviour()
    {
        WaitForEndOfFrame eof = new WaitForEndOfFrame();

        while (true)
        {
            switch (BannerState)
            {
                case BannerBehaviorState.Idle:
                    if (BannerQueue.Count > 0)
                    {
                            // Fills the banner from the head info and wires the click listeners
                            // once per display; they are removed when the display ends, so clicks
                            // never stack handlers.
                            BannerState = BannerBehaviorState.ShowingBanner;
                            ConventionNotificationInfo banner = BannerQueue[0];
                            NotificationBannerText.text = LocalizationDriver.Instance.GetStringOrElse(banner.BannerText.sectionName, banner.BannerText.stringGuid);
                            NotificationButton.gameObject.SetActive(banner.ShowButton);
                            // An empty image name keeps the previous sprite.
                            if (!string.IsNullOrEmpty(banner.NotificationImageName))
                            {
                                NotificationBannerImage.SpriteName = banner.NotificationImageName;
                            }
                            BannerButtonTrigger.onClick.AddListener(() => OnBannerClicked(banner));
                            if (banner.ShowButton)
                            {
                                NotificationButton.onClick.AddListener(() => OnBannerClicked(banner));
                                ConManAudioManager.Instance.PlaySFX("sfx_ui_genericEventAlert");
                            }
                    }
                    break;
                case BannerBehaviorState.BannerShown:
                    if ((Time.time - BannerStartShownTime) > BannerQueue[0].BannerShowTime)
                    {
                        BannerQueue.RemoveAt(0);
                        BannerState = BannerBehaviorState.HidingBanner;
                        BannerButtonTrigger.onClick.RemoveAllListeners();
                        NotificationButton.onClick.RemoveAllListeners();
                    }
                    break;
                case BannerBehaviorState.ShowingBanner:
                    // Eases alpha toward 1 by a tenth of the frame time times ten; at 60 fps each
                    // frame closes about 17 percent of the gap, so crossing 0.95 from 0 takes
                    // about 17 frames.
                    NotificationBanner.alpha = Mathf.Lerp(NotificationBanner.alpha, 1.0f, Time.deltaTime * 10.0f);
                    if ((NotificationBanner.alpha) > 0.95f)
                    {
                        NotificationBanner.alpha             = 1.0f;
                        NotificationBanner.interactable      = true;
                        NotificationBanner.blocksRaycasts    = true;
                        BannerState                    = BannerBehaviorState.BannerShown;
                        // The display timer starts only once the fade-in completes.
                        BannerStartShownTime               = Time.time;
                    }
                    break;
                case BannerBehaviorState.HidingBanner:
                    // Same easing toward 0; below 0.05 the banner snaps hidden and stops blocking
                    // input.
                    NotificationBanner.alpha = Mathf.Lerp(NotificationBanner.alpha, 0.0f, Time.deltaTime * 10.0f);
                    if ((NotificationBanner.alpha) < 0.05f)
                    {
                        NotificationBanner.alpha             = 0.0f;
                        NotificationBanner.interactable      = false;
                        NotificationBanner.blocksRaycasts    = false;
                        BannerState                    = BannerBehaviorState.Idle;
                    }
                    break;
            }
            yield return eof;
        }
    }

    /// <summary>
    /// In building mode, the customization menu is closed first.
    /// </summary>
    private void OnBannerClicked(ConventionNotificationInfo aBanner)
    {
        if (ConventionEditorModule.Instance.IsInBuildingMode)
        {
            InventoryTrayHUDController lInventoryTrayHUD = (InventoryTrayHUDController) HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray);
            lInventoryTrayHUD.CloseCustomizationMenu();
        }

        if (aBanner.NotificationTarget)
        {
            if (ConventionNotificationManager.IsObjectOnScreen(aBanner.NotificationTarget.transform.position))
            {
                InvokeBannerClick(aBanner);
            }
            else
            {
                // An off-screen target only moves the camera; the trigger runs on a later click,
                // once the target is on screen.
                CameraUtil.CameraTarget.StartFollowing(aBanner.NotificationTarget.transform);
            }
        }
        else
        {
            InvokeBannerClick(aBanner);
        }
    }

    private void InvokeBannerClick(ConventionNotificationInfo aBanner)
    {
        if (aBanner.NotificationClickedTrigger != null)
        {
            aBanner.NotificationClickedTrigger();
        }
        if (aBanner.RemoveNotificationAfterTriggerCalled)
        {
            ConventionNotificationManager.Instance.RemoveNotification(aBanner);
        }
        // Zeroing the start time ends the display on the next BannerShown frame once Time.time
        // exceeds the banner's BannerShowTime.
        BannerStartShownTime = 0.0f;
    }

    public void ShowNotificationScreen(bool aShowNotificationUI)
    {
        if (NotificationCanvasGroup)
        {
            NotificationCanvasGroup.alpha = aShowNotificationUI ? 1 : 0;
        }

        NotificationCanvasGroup.interactable = aShowNotificationUI;
    }

    public void ShowNotificationBanner(bool aShowNotificationBanner)
    {
        int lAlpha = aShowNotificationBanner ? 1 : 0;
        // Sets both containers together, so the banner is shown or hidden wherever edit mode has
        // placed it.
        NormalBannerContainer.alpha = lAlpha;
        LevelEditorBannerContainer.alpha = lAlpha;
    }

    private void OnToggleEditMode(bool aEditModeOff)
    {
        // Passing false keeps the banner's local layout when it is moved; edit mode uses the
        // level-editor container and hides the alert container.
        NotificationBanner.transform.SetParent(aEditModeOff ? NormalBannerContainer.transform : LevelEditorBannerContainer.transform, false);
        NotificationContainer.gameObject.SetActive(aEditModeOff);
    }

    public void OnClickNotificationLink()
    {
    }
}
