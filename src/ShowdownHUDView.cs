/*
 * Drives the main game HUD: currency labels, the hype gauge and its animation, tweet and
 * daily-reward notifications, the collectible office lock state, and the experience bar with its
 * level-up sequence. Model callbacks push currency, hype and tweet values, and each is redrawn
 * only when it differs from a cached copy. An UpdateManager tick refreshes the sale alert and the
 * office buttons. Experience events from InventoryModule start a fill coroutine; a level-up stays
 * pending, with mLevelingUpCUrrently set, until RewardModule reports its popups closed and
 * FinaliseLevelUp resets the bar. OnStart wires the subscriptions, and Destroy and OnDestroy undo
 * them.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class ShowdownHUDView : BaseView<ShowdownHUDController>, IUpdatable
{
	public GameObject m_Container;
	
	public GameObject m_Blocker;

	public GameObject m_ConBagBlocker;
	
	[SerializeField]
	private ButtonIgloo m_ConventionLevelButton;

	public Text m_ConventionLevel;

	[SerializeField]
	private Text m_SoftCurrencyLabel;

	[SerializeField]
	private Text m_HardCurrencyLabel;

	[SerializeField]
	private ButtonIgloo m_SoftCurrencyButton;

	[SerializeField]
	private ButtonIgloo m_HardCurrencyButton;
	
	[SerializeField]
	private ButtonIgloo m_ConBagButton;

	[SerializeField]
	private ButtonIgloo m_CollectibleShopButton;

	[SerializeField]
	private GameObject m_ConBagSaleAlert;
	
	[SerializeField]
	private ButtonIgloo m_TweeterFeedButton;

	[SerializeField]
	private SliderIgloo m_HypeGauge;
	
	public ImageIgloo m_ExperienceGauge;

	[SerializeField]
	private RectTransform m_CanvasRectTransform;

	[SerializeField]
	private Transform m_LevelEditorTransformPosition;

	public Transform m_SoftCurrencyDooberTargetTransform;
	public Transform m_HardCurrencyDooberTargetTransform;

	public Transform m_HumanResourcesTransform;

	public GameObject HypeAnimationContainer;

	public Text TweetNotificationLabel;
	
	public GameObject TweetNotificationIcon;

	public GameObject NavigationMenuContainer;

	public GameObject Background;

	public GameObject MaximumLevelStar;

	private ShopModule mShopModule;

	public RectTransform DailyRewardNotification;

	public RectTransform CollectibleOfficeNotification;

	public Transform SoftCurrencyDooberTargetTransform
	{
		get
		{
			return m_SoftCurrencyDooberTargetTransform.transform;
		}
	}

	public Transform HardCurrencyDooberTargetTransform
	{
		get
		{
			return m_HardCurrencyDooberTargetTransform.transform;
		}
	}

	public Transform LevelHudDooberTargetTransform
	{
		get
		{
			return m_ConventionLevel.transform;
		}
	}

	public RectTransform CanvasRectTransform
	{
		get
		{
			return m_CanvasRectTransform;
		}
	}

	public Transform HudLevelEditor
	{
		get
		{
			return m_LevelEditorTransformPosition;
		}
	}

	public Transform HumanResources
	{
		get
		{
			return m_HumanResourcesTransform;
		}
	}

	public bool BlockerActive
	{
		get
		{
			return m_Blocker.activeInHierarchy;
		}
		set
		{
			m_Blocker.SetActive(value);
		}
	}

	public bool ConBagsBlockerActive
	{
		get
		{
			return m_ConBagBlocker.activeInHierarchy;
		}
		set
		{
			m_ConBagBlocker.SetActive(value);
		}
	}

	public ButtonIgloo CollectibleOfficeButton;

	public ButtonIgloo CollectibleOfficeLockedButton;

	public Text CollectibleOfficeLevelRequirementLabel;

	public Text NextDailyRewardLabel;

	/// <summary>
	/// Target time of the next daily reward, in RewardModule's timestamp units; the countdown
	/// divides the difference by 1000 to get seconds.
	/// </summary>
	private double mNextDailyReward;

	/// <summary>
	/// Non-null while the countdown runs; the coroutine clears it itself on finishing so that
	/// StartDailyRewardCheck can start a new one.
	/// </summary>
	private Coroutine mUpdateDailyRewardCoroutine;

	private ShowdownHUDModel mModel;

	/// <summary>
	/// Level last shown on the HUD, compared with InventoryModule's live level to detect a
	/// level-up; it only advances in FinaliseLevelUp.
	/// </summary>
	private int mCurrentLevel;

	private int mCurrentParaConLevel;

	/// <summary>
	/// True from the start of FillExpSlider until the gauge reaches its target or, on a level-up,
	/// until FinaliseLevelUp; while it is set, experience events are deferred.
	/// </summary>
	private bool mLevelingUpCUrrently;

	private RuntimeMovieClip mHypeAnimation;

	private int mCachedTweetsAmount;

	/// <summary>
	/// Cap on the animated fill for ordinary progress, so progression 1.0 is shown as 0.99 and a
	/// full bar appears only during a level-up.
	/// </summary>
	public float FullExperienceThreshold = 0.99f;

	private readonly Color m_ExperienceGaugeHighestLevelColorBackground = Color.yellow;

	/// <summary>
	/// Starts at -1 so the first model value differs from the cache and gets written to the label.
	/// </summary>
	private int mCachedSoftCurrency = -1;

	private int mCachedHardCurrency = -1;

	/// <summary>
	/// Starts at -1 so the first hype value does not match the cache and the gauge is drawn once
	/// the animation exists.
	/// </summary>
	private float mCachedHypeValue = -1f;

	/// <summary>
	/// Hides the hype gauge's parent object rather than the gauge itself, then re-evaluates the
	/// office lock buttons.
	/// </summary>
	public void ToggleNavigationMenu(bool aShouldDisplay)
	{
		if (m_HypeGauge != null)
		{
			m_HypeGauge.transform.parent.gameObject.SetActive(aShouldDisplay);
		}
		if (NavigationMenuContainer != null)
		{
			NavigationMenuContainer.gameObject.SetActive(aShouldDisplay);
		}
		RefreshButtons();
	}

	/// <summary>
	/// Unity destruction hook: unregisters from UpdateManager only while that singleton is still
	/// instantiated, and stops the countdown before the base cleanup runs.
	/// </summary>
	protected void OnDestroy()
	{
		if (MonoSingleton<UpdateManager>.IsInstantiated)
		{
			MonoSingleton<UpdateManager>.Instance.Unregister(this);
		}
		if (mUpdateDailyRewardCoroutine != null)
		{
			StopCoroutine(mUpdateDailyRewardCoroutine);
			mUpdateDailyRewardCoroutine = null;
		}
		base.OnDestroy();
	}

	protected override void OnStart()
	{
		// Both experience streams share one handler, which itself decides whether normal or
		// ParaCon progression applies.
		MonoSingleton<InventoryModule>.Instance.ExperienceChanged += HandleOnExperienceChanged;
		MonoSingleton<InventoryModule>.Instance.ParaConExperienceChanged += HandleOnExperienceChanged;
		MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed += FinaliseLevelUp;
		// Cache the current levels so later experience events can tell whether a level-up
		// happened.
		mCurrentLevel = MonoSingleton<InventoryModule>.Instance.UserLevel;
		mCurrentParaConLevel = MonoSingleton<InventoryModule>.Instance.ParaConLevel;
		m_ConventionLevel.text = mCurrentLevel.ToString();
		// At the top level the number is replaced by a star, and the bar shows ParaCon progress in
		// the highest-level color.
		if (MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel)
		{
			MaximumLevelStar.SetActive(true);
			m_ConventionLevel.gameObject.SetActive(false);
			m_ExperienceGauge.fillAmount = MonoSingleton<InventoryModule>.Instance.CurrentParaConProgression;
			m_ExperienceGauge.color = m_ExperienceGaugeHighestLevelColorBackground;
		}
		else
		{
			m_ExperienceGauge.fillAmount = MonoSingleton<InventoryModule>.Instance.CurrentLevelProgression;
		}
		// The movie clip may not exist yet; UpdateHypeGauge does nothing until
		// OnHypeAnimationCreated stores it.
		RuntimeMovieClip component = HypeAnimationContainer.GetComponent<RuntimeMovieClip>();
		component.WaitForCreation(OnHypeAnimationCreated);
		mShopModule = MonoSingleton<ShopModule>.Instance;
		// Registration makes OnUpdate run on each tick; OnDestroy unregisters.
		MonoSingleton<UpdateManager>.Instance.Register(this);
		StartDailyRewardCheck();
	}

	private void OnHypeAnimationCreated(RuntimeMovieClip aRuntimeMovieClip)
	{
		mHypeAnimation = aRuntimeMovieClip;
	}

	/// <summary>
	/// Guards each singleton with IsInstantiated before unsubscribing, then stops every coroutine
	/// on this view, including the countdown and any fill animation.
	/// </summary>
	protected override void Destroy()
	{
		if (MonoSingleton<InventoryModule>.IsInstantiated)
		{
			MonoSingleton<InventoryModule>.Instance.ExperienceChanged -= HandleOnExperienceChanged;
			MonoSingleton<InventoryModule>.Instance.ParaConExperienceChanged -= HandleOnExperienceChanged;
		}
		if (MonoSingleton<RewardModule>.IsInstantiated)
		{
			MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed -= FinaliseLevelUp;
		}
		StopAllCoroutines();
	}

	private IEnumerator UpdateDailyRewardCoroutine()
	{
		// Both delays are created once and reused for every wait in the loop.
		SuspendForSeconds secondDelay = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.General, 1f);
		SuspendForSeconds minuteDelay = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.General, 60f);
		int formatChange = 3600;
		// The difference divided by 1000 gives seconds; the loop ends once it is zero or negative.
		double remainingTimeSec = MonoSingleton<TimeModule>.Instance.GetTimestampDifference(mNextDailyReward) / 1000.0;
		while (remainingTimeSec > 0.0)
		{
			NextDailyRewardLabel.text = TimeFormatUtil.FormatTimeFromValue(remainingTimeSec);
			// Above an hour the label refreshes every minute, otherwise every second: 7200 s waits
			// 60 s, while exactly 3600 s already waits 1 s because the test is strict.
			yield return (!(remainingTimeSec > (double)formatChange)) ? secondDelay : minuteDelay;
			// Re-read on each pass, so a new mNextDailyReward set by StartDailyRewardCheck takes
			// effect without restarting the coroutine.
			remainingTimeSec = MonoSingleton<TimeModule>.Instance.GetTimestampDifference(mNextDailyReward) / 1000.0;
		}
		// Countdown done: show the ready label and clear the handle so that a later check can
		// start a fresh countdown.
		NextDailyRewardLabel.text = EUiStringId.GetString(EUiStringId.Start_Fever_Mode);
		mUpdateDailyRewardCoroutine = null;
	}

	private void RefreshButtons()
	{
		// The office unlocks at or above the configured level requirement, and exactly one of the
		// two buttons is shown.
		bool isOfficeUnlocked = MonoSingleton<InventoryModule>.Instance.UserLevel >= MonoSingleton<CollectibleModule>.Instance.Configuration.levelRequirement;
		CollectibleOfficeButton.gameObject.SetActive(isOfficeUnlocked);
		CollectibleOfficeLockedButton.gameObject.SetActive(!isOfficeUnlocked);
		if (!isOfficeUnlocked)
		{
			CollectibleOfficeLevelRequirementLabel.text = LocalizationUtil.ReplaceStringInString(EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label), LocalizationUtil.Format(MonoSingleton<CollectibleModule>.Instance.Configuration.levelRequirement));
		}
	}

	public void OnOptionButtonClicked()
	{
		MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupGameOptions);
	}

	public void OnDailyRewardButtonClicked()
	{
		// Closing the popup restarts the check, so the countdown picks up the current
		// LastDailyRewardTimestamp.
		MonoSingleton<PopupManager>.Instance.ShowPopup(new DailyRewardPopupData
		{
			RewardConfiguration = MonoSingleton<RewardModule>.Instance.Configuration,
			PopupClosedCallback = OnDailyRewardPopupClosed
		});
	}

	private void OnDailyRewardPopupClosed(PopupResponse response)
	{
		StartDailyRewardCheck();
	}

	private void StartDailyRewardCheck()
	{
		// Target = last claim time + interval. It is recomputed even while a countdown runs, and
		// that countdown reads the new target on its next pass.
		mNextDailyReward = MonoSingleton<RewardModule>.Instance.LastDailyRewardTimestamp + MonoSingleton<RewardModule>.Instance.TimeBetweenDailyRewards;
		if (mUpdateDailyRewardCoroutine == null)
		{
			mUpdateDailyRewardCoroutine = StartCoroutine(UpdateDailyRewardCoroutine());
		}
	}

	public void OnCollectibleOfficeButtonClicked()
	{
		// Closes whatever is open before showing the office and clearing its phone notification.
		MonoSingleton<GameModule>.Instance.CloseScreensAndPopups();
		ConManScreenManager.Instance.ShowScreen(EScreen.CollectibleOffice);
		MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotificationOfType(EPhoneNotificationIconType.CollectibleOffice);
	}

	public void OnUpdate()
	{
		// Runs on every UpdateManager tick, so the sale alert and the office unlock follow state
		// changes without needing an event.
		m_ConBagSaleAlert.SetActive(mShopModule.IsWithinConBagSaleRange);
		RefreshButtons();
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
		mModel = (aModel as ShowdownHUDModel);
	}

	public override void OnModelReady(BaseModel aModel)
	{
		// Same refresh as OnModelUpdated; the caches keep repeated calls from rewriting unchanged
		// labels.
		UpdateUserCurrency();
		UpdateHypeGauge();
		UpdateTweetNotification();
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
		UpdateUserCurrency();
		UpdateHypeGauge();
		UpdateTweetNotification();
	}

	protected override void Localize()
	{
	}

	private void UpdateUserCurrency()
	{
		// Each label is rewritten only when its value has changed since the last draw.
		if (mModel.UserSoftCurrency != mCachedSoftCurrency)
		{
			mCachedSoftCurrency = mModel.UserSoftCurrency;
			m_SoftCurrencyLabel.text = LocalizationUtil.Format(mCachedSoftCurrency);
		}
		if (mModel.UserHardCurrency != mCachedHardCurrency)
		{
			mCachedHardCurrency = mModel.UserHardCurrency;
			m_HardCurrencyLabel.text = LocalizationUtil.Format(mCachedHardCurrency);
		}
	}
	private void UpdateHypeGauge()
	{
		// Nothing is cached while the animation is missing, so the next model update still draws
		// the gauge once the animation exists.
		if (mHypeAnimation == null)
		{
			return;
		}
		if (mCachedHypeValue.ApproximatesTo(mModel.HypeGaugeValue, 0f))
		{
			return;
		}
		mCachedHypeValue = mModel.HypeGaugeValue;
		if (m_HypeGauge != null)
		{
			m_HypeGauge.value = mCachedHypeValue;
		}
		// The animation position follows the gauge value but is capped: 1.0 or more plays at 0.99,
		// while 0.5 plays at 0.5.
		mHypeAnimation.GotoAndStop(mHypeAnimation.animDataId, 0, (!(mCachedHypeValue >= 1f)) ? mCachedHypeValue : 0.99f, 0f, -1f, true);
	}

	private void UpdateTweetNotification()
	{
		// The icon shows whether any tweets are pending. The count label updates only when the
		// count is positive and has changed, so a drop to zero leaves the old number on the hidden
		// label.
		bool hasTweetNotifications = mModel.TweetNotificationAmount > 0;
		TweetNotificationIcon.SetActive(hasTweetNotifications);
		if (hasTweetNotifications && mModel.TweetNotificationAmount != mCachedTweetsAmount)
		{
			mCachedTweetsAmount = mModel.TweetNotificationAmount;
			TweetNotificationLabel.text = mCachedTweetsAmount.ToString();
		}
	}

	protected override void RegisterEvents()
	{
		// Most HUD buttons route to the controller, and only the office button is handled here;
		// UnregisterEvents must remove the same delegates.
		m_ConventionLevelButton.onClick.AddListener(Controller.OnStatisticsButtonClicked);
		m_SoftCurrencyButton.onClick.AddListener(Controller.OnSoftCurrencyButtonClicked);
		m_HardCurrencyButton.onClick.AddListener(Controller.OnHardCurrencyButtonClicked);
		m_ConBagButton.onClick.AddListener(Controller.OnConBagButtonClicked);
		m_CollectibleShopButton.onClick.AddListener(Controller.OnCollectibleShopButtonClicked);
		m_TweeterFeedButton.onClick.AddListener(Controller.OnTweeterFeedButtonClicked);
		CollectibleOfficeButton.onClick.AddListener(OnCollectibleOfficeButtonClicked);
	}

	protected override void UnregisterEvents()
	{
		m_ConventionLevelButton.onClick.RemoveListener(Controller.OnStatisticsButtonClicked);
		m_SoftCurrencyButton.onClick.RemoveListener(Controller.OnSoftCurrencyButtonClicked);
		m_HardCurrencyButton.onClick.RemoveListener(Controller.OnHardCurrencyButtonClicked);
		m_ConBagButton.onClick.RemoveListener(Controller.OnConBagButtonClicked);
		m_CollectibleShopButton.onClick.RemoveListener(Controller.OnCollectibleShopButtonClicked);
		m_TweeterFeedButton.onClick.RemoveListener(Controller.OnTweeterFeedButtonClicked);
		CollectibleOfficeButton.onClick.RemoveListener(OnCollectibleOfficeButtonClicked);
	}

	private void HandleOnExperienceChanged()
	{
		// While a fill or level-up is in progress, restart a waiter that replays this handler once
		// the flag clears.
		if (mLevelingUpCUrrently)
		{
			StopCoroutine("WaitForStoppedLevelingUp");
			StartCoroutine(WaitForStoppedLevelingUp());
			return;
		}
		bool hasLeveledUp = MonoSingleton<InventoryModule>.Instance.UserLevel > mCurrentLevel;
		// Uses the cached level. A player who has just reached the top is still handled through
		// UserLevel, and once the top level is cached, a level-up means a higher ParaCon level.
		bool isAtHighestLevel = mCurrentLevel == MonoSingleton<InventoryModule>.Instance.ExperienceTable.HighestLevel;
		if (isAtHighestLevel)
		{
			hasLeveledUp = (MonoSingleton<InventoryModule>.Instance.ParaConLevel > mCurrentParaConLevel);
		}
		// The progress source follows the same choice and is then capped at
		// FullExperienceThreshold.
		float progression = (!isAtHighestLevel) ? MonoSingleton<InventoryModule>.Instance.CurrentLevelProgression : MonoSingleton<InventoryModule>.Instance.CurrentParaConProgression;
		if (progression > FullExperienceThreshold)
		{
			progression = FullExperienceThreshold;
		}
		// Restart the fill from the gauge's current amount toward the new target.
		StopCoroutine("FillExpSlider");
		StartCoroutine(FillExpSlider(progression, hasLeveledUp));
	}

	private IEnumerator WaitForStoppedLevelingUp()
	{
		// Polls once per frame until the flag clears.
		while (mLevelingUpCUrrently)
		{
			yield return null;
		}
		HandleOnExperienceChanged();
	}

	/// <summary>
	/// Called when the level-up popups close. It adopts the new levels, empties the bar, switches
	/// to the top-level look if that level is reached, then releases the flag and replays the
	/// handler so leftover progress in the new level animates in.
	/// </summary>
	private void FinaliseLevelUp(bool isParaCon)
	{
		mCurrentLevel = MonoSingleton<InventoryModule>.Instance.UserLevel;
		mCurrentParaConLevel = MonoSingleton<InventoryModule>.Instance.ParaConLevel;
		m_ConventionLevel.text = mCurrentLevel.ToString();
		m_ExperienceGauge.fillAmount = 0f;
		if (MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel)
		{
			m_ExperienceGauge.color = m_ExperienceGaugeHighestLevelColorBackground;
			MaximumLevelStar.SetActive(true);
			m_ConventionLevel.gameObject.SetActive(false);
		}
		mLevelingUpCUrrently = false;
		HandleOnExperienceChanged();
	}

	private IEnumerator FillExpSlider(float aNewValue, bool aLevelUp)
	{
		// Set on both paths. Only the non-level-up path clears it; the level-up path leaves it for
		// FinaliseLevelUp.
		mLevelingUpCUrrently = true;
		if (aLevelUp)
		{
			global::ConventionModule.LogLevelUpAnalytic();
			// Adds 0.02 per frame, so an empty bar takes 50 frames to fill.
			while (m_ExperienceGauge.fillAmount < 1f)
			{
				yield return null;
				ImageIgloo expGauge = m_ExperienceGauge;
				expGauge.fillAmount += 0.02f;
			}
			// Holds the level-up while a tutorial is active.
			while (BelmeZa.MonoSingleton<Allalor.ConMan.Tutorial.TutorialModule>.Instance.IsTutorialActive())
			{
				yield return null;
			}
			MonoSingleton<GameModule>.Instance.QueueLevelUp();
		}
		else
		{
			// Same speed toward the target; 0.3 to 0.5 takes 10 frames and then snaps to exactly
			// 0.5. A target below the current fill skips the loop and snaps down at once.
			while (m_ExperienceGauge.fillAmount < aNewValue)
			{
				yield return null;
				ImageIgloo expGauge2 = m_ExperienceGauge;
				expGauge2.fillAmount += 0.02f;
			}
			m_ExperienceGauge.fillAmount = aNewValue;
			mLevelingUpCUrrently = false;
		}
	}

	/// <summary>
	/// Each Enable/Disable pair sets the animator trigger and interactability together, so the
	/// button's look and behaviour change at the same time.
	/// </summary>
	public void EnableSoftCurrencyContainer()
	{
		m_SoftCurrencyButton.animator.SetTrigger("Normal");
		m_SoftCurrencyButton.interactable = true;
	}

	public void EnableHardCurrencyContainer()
	{
		m_HardCurrencyButton.animator.SetTrigger("Normal");
		m_HardCurrencyButton.interactable = true;
	}

	public void EnableConBagContainer()
	{
		m_ConBagButton.animator.SetTrigger("Normal");
		m_ConBagButton.interactable = true;
	}

	/// <summary>
	/// The status button has no animator trigger, only interactability.
	/// </summary>
	public void EnableConventionStatusButton()
	{
		m_ConventionLevelButton.interactable = true;
	}

	public void DisableSoftCurrencyContainer()
	{
		m_SoftCurrencyButton.animator.SetTrigger("Disabled");
		m_SoftCurrencyButton.interactable = false;
	}

	public void DisableHardCurrencyContainer()
	{
		m_HardCurrencyButton.animator.SetTrigger("Disabled");
		m_HardCurrencyButton.interactable = false;
	}

	public void DisableConBagContainer()
	{
		m_ConBagButton.animator.SetTrigger("Disabled");
		m_ConBagButton.interactable = false;
	}

	public void DisableConventionStatusButton()
	{
		m_ConventionLevelButton.interactable = false;
	}

	public void ToggleConventionStatusButton(bool show)
	{
		m_ConventionLevelButton.gameObject.SetActive(show);
	}

	public bool IsConventionStatusShown
	{
		get
		{
			return m_ConventionLevelButton.gameObject.activeSelf;
		}
	}

	public bool IsHypeGaugeShown
	{
		get
		{
			// Falls back to the navigation menu's state when there is no hype gauge, matching what
			// ToggleNavigationMenu hides.
			return (!(m_HypeGauge == null)) ? m_HypeGauge.gameObject.activeSelf : NavigationMenuContainer.gameObject.activeSelf;
		}
	}

	public float HypeGaugeValue
	{
		get
		{
			// The last drawn value, which stays -1 until the gauge has been drawn once.
			return mCachedHypeValue;
		}
	}

	public void ShowBackground()
	{
		Background.SetActive(true);
	}
	
	public void HideBackground()
	{
		Background.SetActive(false);
	}
}
