/*
 * Shows a popup where a character offers an optional ad. On model ready it uses the fairy
 * controller's cooldown and daily cap to decide whether the ad can play now, and shows either the
 * play button or a countdown. While counting down, the view registers with UpdateManager so
 * OnUpdate ticks the timer each frame, switches the popup to the available state at zero, then
 * unregisters; Destroy also unregisters. Separately, it loads the character animation asset,
 * directly if already loaded or through a coroutine, and plays an animation matching the
 * availability decided at model ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.inventory;
using com.garrarel.conman.inventory.superfan;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Time = UnityEngine.Time;

public class FairyGuyPopupView : BasePopupView, IUpdatable
{
    private const string AnimRDataPath = "MovieClips";
    private const string AnimRDataName = "big_characters";
    private const string AnimSkeleton = "big_fairyguy";
    private const string AnimSkin = "default";

    /// <summary>
    /// Animation names used when an ad can be watched; the list below is used while it cannot, and
    /// ShowFairyGuy picks between them by availability.
    /// </summary>
    private static readonly List<string> AdAvailableAnimList = new List<string>()
    {
        "talk/loop", "happy"
    };

    private static readonly List<string> AdUnavailableAnimList = new List<string>()
    {
        "angry", "waiting/loop"
    };

    #region Inspector

    // GAMEOBJECTS
    public GameObject PlayAdButtonContainer;
    public GameObject RemainingTimeContainer;
    public GameObject CircularLoadingContainer;

    public Text DialogText;
    public Text PlayAdButtonLabel;
    public Text RemainingTimeLabel;
    public Text RemainingTime;
    public GameObject FairyGuyAnimContainer;
    
    public FairyGuyPopupRewardDataBase RewardDataBase;
    #endregion Inspector

    #region Member Variables
    /// <summary>
    /// Component added at runtime by ShowFairyGuy; destroyed and reset to null if its setup throws.
    /// </summary>
    private RuntimeMovieClip mMovieClip;
    /// <summary>
    /// Seconds left before the ad becomes available; set in OnModelReady and decreased each frame
    /// in OnUpdate.
    /// </summary>
    private double mRemainingTime;
    #endregion Member Variables

    #region Unity Callbacks

    protected override void Destroy()
    {
        // Checked first so teardown does not call into an UpdateManager with no instance;
        // unregistering covers a popup closed in the middle of a countdown.
        if (MonoSingleton<UpdateManager>.IsInstantiated)
        {
            MonoSingleton<UpdateManager>.Instance.Unregister(this);
        }    
    }

    #endregion Unity Callbacks

    #region BasePopupView Impl

    public override void OnModelInitialized(BaseModel aModel)
    {

    }

    public override void OnModelReady(BaseModel aModel)
    {
        var fairyGuyController = CrowdComponent.Instance.FairyGuy;
        double currentTimestamp = MonoSingleton<TimeModule>.Instance.ServerTimestamp;
        DateTime currentDate = MonoSingleton<TimeModule>.Instance.ServerTime.Date;
        // Timestamps are in milliseconds and adCooldown in seconds, hence the 1000 factor: a last
        // view at 1,000,000 ms with a 600 s cooldown gives 1,600,000 ms.
        double cooldown = fairyGuyController.Data.LatestAdViewTimestamp + fairyGuyController.Configuration.adCooldown * 1000;

        // The stored count belongs to the date of the last view, so the cap only matters when that
        // date is today; a last view on an earlier server date lifts it.
        bool isAvailableDailyLimit = fairyGuyController.Data.AdViewCountOnLastDate < fairyGuyController.Configuration.dailyAdRewardsCap;
        DateTime lastViewDate = TimeModule.UnixEpoch.AddMilliseconds(fairyGuyController.Data.LatestAdViewTimestamp).Date;
        bool newDayCooldownOff = isAvailableDailyLimit || lastViewDate < currentDate;

        // Available only when the cooldown has elapsed and the daily cap is not in effect; with
        // the numbers above and a current time of 1,300,000 ms, it is not.
        bool isAdAvailable = cooldown <= currentTimestamp 
                    && (isAvailableDailyLimit || lastViewDate < currentDate);

        PlayAdButtonContainer.SetActive(isAdAvailable);
        RemainingTimeContainer.SetActive(!isAdAvailable);

        if (isAdAvailable)
        {
            DialogText.text = EUiStringId.GetString(EUiStringId.Ui_Optin_Ad_Popup_Dialog_Ad_Available);

        }
        else
        {
            DialogText.text = EUiStringId.GetString(EUiStringId.Ui_Optin_Ad_Popup_Dialog_Ad_Unavailable);
            // Converted to seconds: (1,600,000 - 1,300,000) / 1000 = 300 s. This can be zero or
            // negative when only the daily cap blocks the ad.
            mRemainingTime = (cooldown - currentTimestamp) / 1000;

            // When today's cap is reached, the wait is at least the time to the next server
            // midnight, so the countdown cannot end before the cap resets.
            if(!newDayCooldownOff)
            {
                double newDayTimestamp = (currentDate.AddDays(1) - TimeModule.UnixEpoch).TotalMilliseconds;
                mRemainingTime = Math.Max(mRemainingTime, (newDayTimestamp - currentTimestamp) / 1000);
            }
            RemainingTime.text = TimeFormatUtil.FormatTimeFromValue(mRemainingTime);
            // Registered only in the unavailable branch, so OnUpdate runs only while a countdown
            // is shown.
            MonoSingleton<UpdateManager>.Instance.Register(this);
        }
            
        // If the animation asset is already loaded, the character is shown at once; otherwise the
        // coroutine loads it and then calls ShowFairyGuy with the availability captured here.
        var animRData = new RData(AnimRDataPath, AnimRDataName, typeof(MovieClipAsset));
        if (animRData.IsLoaded)
        {
            ShowFairyGuy(animRData, isAdAvailable);
        }
        else
        {
            StartCoroutine(
                LoadRData(animRData, rdata =>
                {
                    ShowFairyGuy(rdata, isAdAvailable);
                })
            );

        }
        
            
        RewardDataBase.SetReward(fairyGuyController.Data.NextRewardListToCollect);
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    protected override void Localize()
    {
        PlayAdButtonLabel.text = EUiStringId.GetString(EUiStringId.Ui_Optin_Ad_Popup_Play_Button);
        RemainingTimeLabel.text = EUiStringId.GetString(EUiStringId.Ui_Optin_Ad_Popup_Time_Left);
    }

    protected override void OnStart()
    {
    }
    #endregion BasePopupView Impl

    #region Update

    /// <summary>
    /// Counts down one frame's time. Once the time reaches zero the ad is shown as available, and
    /// the view stops receiving per-frame updates.
    /// </summary>
    public void OnUpdate()
    {
        // Time.deltaTime is in seconds, matching mRemainingTime; the label is refreshed before the
        // zero check.
        mRemainingTime -= Time.deltaTime;
        RemainingTime.text = TimeFormatUtil.FormatTimeFromValue(mRemainingTime);

        if (mRemainingTime > 0) return;

        // Repeats the available branch of OnModelReady; the character animation chosen earlier is
        // left playing.
        DialogText.text = EUiStringId.GetString(EUiStringId.Ui_Optin_Ad_Popup_Dialog_Ad_Available);
        PlayAdButtonContainer.SetActive(true);
        RemainingTimeContainer.SetActive(false);
        MonoSingleton<UpdateManager>.Instance.Unregister(this);
    }

    #endregion Update

    #region Interaction

    public void DisplayLoading()
    {
        // Swaps the play button for a spinner; nothing in this class hides the spinner again.
        PlayAdButtonContainer.SetActive(false);
        CircularLoadingContainer.SetActive(true);
    }

    #endregion Interaction
    
    #region Animation

    /// <summary>
    /// Waits for the asset load to finish, then hands the same RData to the callback.
    /// </summary>
    private static IEnumerator LoadRData(RData aRData, Action<RData> aCallback)
    {
        yield return aRData.Load();
        aCallback(aRData);
    }

    private void ShowFairyGuy(BelmeZa.CommonInterface.RData.IRData aAnimRData, bool aIsAdAvailable)
    {
        // Added before the try so the catch can remove it if any lookup or Init call throws,
        // leaving the container without a half set-up clip.
        mMovieClip = FairyGuyAnimContainer.AddComponent<RuntimeMovieClip>();

        try
        {
            MovieClipAsset movieClip = (MovieClipAsset)aAnimRData.target;
            // The skeleton and skin are resolved by name into byte ids within the asset's library.
            byte skeletonId = movieClip.library.skeletons.lookup[AnimSkeleton];
            byte skinId = movieClip.library.skeletons.armatures[skeletonId].skinLookup[AnimSkin];

            mMovieClip.Init(movieClip.library, skeletonId, skinId);
            mMovieClip.updateWhenOffscreen = false;

            List<string> animList = aIsAdAvailable ? AdAvailableAnimList : AdUnavailableAnimList;
            mMovieClip.GotoAndPlay(animList.Random());
        }
        catch (Exception)
        {
            Destroy(mMovieClip);
            mMovieClip = null;
        }
    }

    #endregion Animation
}
