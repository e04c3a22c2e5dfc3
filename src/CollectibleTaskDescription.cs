/*
 * Displays one collectible task in a panel. Show looks up the collectible and buff templates,
 * loads the preview texture and then the condition overlay asset through one tracked coroutine,
 * and only then fills the widgets in ConfigureTaskPannel. The panel shows the current condition
 * and buff, and the progress toward the next condition. When the collectible has an enabled shop
 * item and is below Signed, it also shows a purchase flow with a countdown banner. A purchase goes
 * from the Buy button to the confirm panel, the shop transaction and task completion, and then
 * calls Show again to redraw. SpecialConOnBagUpdate must be called repeatedly from outside to
 * refresh the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.CommonInterface;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using UnityEngine.UI;
using com.garrarel.conman.collectible.buff;
using com.garrarel.conman.collectible.task;
using com.garrarel.conman.collectible.type;
using com.garrarel.conman.shop.bundle;
using com.garrarel.conman.shop.type.item;

public class CollectibleTaskDescription : MonoBehaviour
{
	private const float SpecialConBagTimerRefresh = 1;
	public Text RarityLabel;
	public Text CollectibleName;
	public RawImage CollectibleIcon;
	public GameObject LockedIcon;
	public Text CurrentBuffDescription;
	public GameObject CurrentBuffContainer;
	public Text CurrentCondition;
	public Text CurrentTaskDescription;
	public Text NextTaskValue;
	public SliderIgloo NextTaskProgress;
	public Text NextCondition;
	public Text NextBuffDescription;
	public List<GameObject> NextTaskElementList;
	public Text TaskCompleteLabel;
	public GameObject TaskCompleteContainer;
	public GameObject FeverButton;
	public GameObject SpecialConBagContainer;
	public Text SpecialConBagLabel;
	public Text SpecialConBagTimer;
	public ButtonIgloo m_BuyButton;
	public Text m_BundlePriceText;
	public Text m_BundleConfirmPriceText;
	public GameObject ConfirmBuyPanel;
	public GameObject ProgressBar;
	
	/// <summary>
	/// Kept so the purchase confirmation can complete this task and redraw the panel through Show.
	/// </summary>
	private CollectibleTask selectedTaskTemplate;
	private AbstractCollectible selectedCollectibleTemplate;

	private ShopItem mShopItem;
	/// <summary>
	/// Cached on the first UpdateCurrencyStatus; the affordability flag and price below are
	/// snapshots from configuration and are not re-read on click.
	/// </summary>
	private Currency mPlayerCurrency;
	private bool mEnoughCashToBuy;
	private int mPrice;
	private float mSpecialConBagTimerRefresh;
	/// <summary>
	/// Stays null until the banner is activated, which keeps SpecialConOnBagUpdate inert before
	/// that.
	/// </summary>
	private TimeContext mTimeContext;
	/// <summary>
	/// End of the countdown as a string for TimeModule.ToTimestamp; the shop item's value replaces
	/// the task's when the purchase flow is shown.
	/// </summary>
	private string availabilityEnd;
	
	private RData mPreviewRData;
	private RData mMintSparkleRData;
	private RData mSignedIconRData;
	/// <summary>
	/// The single in-flight preview or condition load; Show and Hide stop it so a stale load cannot
	/// configure the panel for an earlier task.
	/// </summary>
	private Coroutine mRDataLoadingCoroutine;
	
	public bool IsShown
	{
		get { return gameObject.activeSelf; }
	}
		
	private void Start()
	{
		RarityLabel.text = EUiStringId.GetString(EUiStringId.Superfans_Quality_Legendary);
		TaskCompleteLabel.text = EUiStringId.GetString(EUiStringId.Collectible_Task_Complete);
	}
	
	private void OnDestroy()
	{
		ClearTaskPannel();
	}

	public void Show(CollectibleTask aTaskTemplate)
	{
		selectedTaskTemplate = aTaskTemplate;
		
		// Cancel any load still pending from an earlier Show so its callback cannot overwrite this
		// task's panel.
		if (mRDataLoadingCoroutine != null)
		{
			StopCoroutine(mRDataLoadingCoroutine);
			mRDataLoadingCoroutine = null;
		}
		
		AbstractCollectible collectibleTemplate;
		CollectibleBuff buffTemplate;
		// If either template is missing the method returns without clearing or activating the
		// panel.
		if (!MonoSingleton<CollectibleModule>.Instance.TemplateById.TryGetValue(aTaskTemplate.collectibleReferenceIdentifier, out collectibleTemplate) || !MonoSingleton<CollectibleModule>.Instance.BuffSystem.TemplateById.TryGetValue(aTaskTemplate.buffReferenceId, out buffTemplate))
		{
			return;
		}

		selectedCollectibleTemplate = collectibleTemplate;
		// Clearing here releases the previous preview asset before mPreviewRData is replaced
		// below.
		ClearTaskPannel();
		gameObject.SetActive(true);

		AbstractCollectibleTask task = MonoSingleton<CollectibleModule>.Instance.TaskSystem.GetTask(aTaskTemplate.referenceId);
		// With no active task the condition defaults to Signed, which later shows the
		// task-complete container and keeps the shop flow hidden.
		ECollectibleCondition condition = task != null ? (ECollectibleCondition)task.Data.Condition : ECollectibleCondition.Signed;

		mPreviewRData = MonoSingleton<ResourceModule>.Instance.Collectible.GetPreviewRData(collectibleTemplate);
		
		System.Action configurePannel = () =>
		{
			mRDataLoadingCoroutine = null;
			ConfigureTaskPannel(aTaskTemplate, task, collectibleTemplate, buffTemplate, mPreviewRData, condition);
		};
		
		// On the first Show the overlay fields are still null because ConfigureTaskPannel creates
		// them, so this goes straight to configurePannel and the overlay is loaded later by
		// ConfigureTaskPannel.
		System.Action conditionReady = () =>
		{
			mRDataLoadingCoroutine = null;
			
			RData conditionRData = null;
			switch (condition)
			{
				case ECollectibleCondition.Mint:
					conditionRData = mMintSparkleRData;
					break;
				
				case ECollectibleCondition.Signed:
					conditionRData = mSignedIconRData;
					break;
			}

			if (conditionRData == null || conditionRData.IsLoaded)
			{
				configurePannel();
			}
			else
			{
				mRDataLoadingCoroutine = StartCoroutine(LoadRData(conditionRData, configurePannel));
			}
		};
		
		// Chain: preview texture, then condition asset, then configuration; each step runs at once
		// when its asset is already loaded.
		if (mPreviewRData.IsLoaded)
		{
			conditionReady();
		}
		else
		{
			mRDataLoadingCoroutine = StartCoroutine(LoadRData(mPreviewRData, conditionReady));
		}
	}
	
	private void ActivateSpecialConBagBanner()
	{
		SpecialConBagLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Limited_Banner_Special_Conbag);
		SpecialConBagTimer.text = GetSpecialConBagTimer();

		SpecialConBagContainer.SetActive(true);
		mSpecialConBagTimerRefresh = SpecialConBagTimerRefresh;
		mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.General);
	}
	
	/// <summary>
	/// Driven by an external per-frame caller. The counter starts at 1 and loses DeltaTime per
	/// call, e.g. four calls of 0.3 leave -0.2, so the fourth call refreshes the text and resets
	/// the counter to 1, discarding the overshoot.
	/// </summary>
	public void SpecialConOnBagUpdate()
	{
		if(mTimeContext == null)
		{
			return;
		}

		mSpecialConBagTimerRefresh -= mTimeContext.DeltaTime;
		
		if(mSpecialConBagTimerRefresh > 0)
		{
			return;	
		}
		
		mSpecialConBagTimerRefresh = SpecialConBagTimerRefresh;
			
		// Once server time passes the end, the label keeps its last value instead of counting
		// below zero.
		if (MonoSingleton<TimeModule>.Instance.ServerTimestamp < MonoSingleton<TimeModule>.Instance.ToTimestamp(availabilityEnd))
		{
			SpecialConBagTimer.text = GetSpecialConBagTimer();
		}
	}
	
	private string GetSpecialConBagTimer()
	{
		double endDate = MonoSingleton<TimeModule>.Instance.ToTimestamp(availabilityEnd);
		// The remaining timestamp difference is divided by 1000 before formatting, e.g. a
		// difference of 90000 is passed as 90.
		return TimeFormatUtil.FormatTimeFromValue((endDate - MonoSingleton<TimeModule>.Instance.ServerTimestamp) / 1000f);
	}
	
	private void ClearTaskPannel()
	{
		// Unload the asset only if it finished loading; disposing and nulling makes a repeated
		// call, such as OnDestroy after Hide, skip this block.
		if (mPreviewRData != null)
		{
			if (mPreviewRData.IsLoaded)
			{
				Resources.UnloadAsset(mPreviewRData.target);
			}
			
			mPreviewRData.Dispose();
			mPreviewRData = null;
		}
		
		CollectibleIcon.gameObject.SetActive(false);
		CollectibleName.text = string.Empty;
		CurrentBuffDescription.text = string.Empty;
		CurrentCondition.text = string.Empty;
		
		// Next-task elements start hidden; ConfigureTaskPannel shows them only for tasks that
		// still have a next step.
		NextTaskElementList.ForEach((GameObject element) =>
		{
			element.SetActive(false);
		});
			
		TaskCompleteContainer.SetActive(false);
	}
	
	/// <summary>
	/// The callback runs only after Load's yield instruction completes, and never if the coroutine
	/// is stopped first.
	/// </summary>
	private static IEnumerator LoadRData(IRData aRData, System.Action aCallback)
	{
		yield return aRData.Load();
		aCallback();
	}

	private void ConfigureTaskPannel(CollectibleTask aTaskTemplate, AbstractCollectibleTask aActiveTask, AbstractCollectible aCollectibleTemplate, CollectibleBuff aBuffTemplate, IRData aIconRData, ECollectibleCondition aCollectibleCondition)
	{
		mRDataLoadingCoroutine = null;
		
		// Reset so a task with no active step and no shop item leaves no stale countdown end.
		availabilityEnd = string.Empty;

		if (mMintSparkleRData == null)
		{
			mMintSparkleRData = MonoSingleton<ResourceModule>.Instance.Collectible.GetMintSparkleVfxRData();
		}

		if (mSignedIconRData == null)
		{
			mSignedIconRData = MonoSingleton<ResourceModule>.Instance.Collectible.GetSignedIconRData();
		}

		CollectibleName.text = MonoSingleton<LocalizationDriver>.Instance.GetString(aCollectibleTemplate.nameLocalizationId);

		// Relies on the enum's numeric values: any condition above zero counts as unlocked.
		bool unlocked = aCollectibleCondition > 0;

		LockedIcon.SetActive(!unlocked);

		CurrentBuffContainer.SetActive(unlocked);

		if (unlocked)
		{
			double buffPercentage;
			// Conditions other than Mint and Signed use the used multiplier.
			switch (aCollectibleCondition)
			{
				case ECollectibleCondition.Mint:
					buffPercentage = aBuffTemplate.mintBuffMultiplier;
					break;

				case ECollectibleCondition.Signed:
					buffPercentage = aBuffTemplate.signedBuffMultiplier;
					break;

				default:
					buffPercentage = aBuffTemplate.usedBuffMultiplier;
					break;
			}

			// The localized buff name carries an [x] placeholder, replaced by the percentage
			// formatted with zero decimals.
			CurrentBuffDescription.text = MonoSingleton<LocalizationDriver>.Instance.GetString(aBuffTemplate.nameLocalizationId).Replace("[x]", LocalizationUtil.Format((float)buffPercentage, 0));
		}

		SetCondition(CurrentCondition, aCollectibleCondition);

		CollectibleIcon.texture = (Texture2D) aIconRData.target;
		CollectibleIcon.gameObject.SetActive(true);

		// Only the first child is removed, the overlay from a previous configuration; Destroy
		// takes effect at the end of the frame.
		if (CollectibleIcon.transform.childCount > 0)
		{
			Destroy(CollectibleIcon.transform.GetChild(0).gameObject);
		}

		CollectibleIcon.material = null;
		CollectibleIcon.color = Color.white;

		switch (aCollectibleCondition)
		{
			case ECollectibleCondition.Used:
				Material icon = MonoSingleton<ResourceModule>.Instance.Collectible.GetUsedMaterial(CollectibleIcon.texture);
				CollectibleIcon.material = icon;
				break;

			case ECollectibleCondition.Mint:
				// The overlay may still be loading on the first Show; this side load is not
				// tracked in mRDataLoadingCoroutine, so Show and Hide do not stop it.
				if (mMintSparkleRData.IsLoaded)
				{
					GameObject mintSparkleFX = (GameObject) Instantiate(mMintSparkleRData.target);
					mintSparkleFX.transform.SetParent(CollectibleIcon.transform, false);
				}
				else
				{
					StartCoroutine(LoadRData(mMintSparkleRData, () =>
					{
						GameObject mintSparkleFX = (GameObject) Instantiate(mMintSparkleRData.target);
						mintSparkleFX.transform.SetParent(CollectibleIcon.transform, false);
					}));
				}
				break;

			case ECollectibleCondition.Signed:
				if (mSignedIconRData.IsLoaded)
				{
					GameObject signedIcon = (GameObject) Instantiate(mSignedIconRData.target);
					signedIcon.transform.SetParent(CollectibleIcon.transform, false);
				}
				else
				{
					StartCoroutine(LoadRData(mSignedIconRData, () =>
					{
						GameObject signedIcon = (GameObject) Instantiate(mSignedIconRData.target);
						signedIcon.transform.SetParent(CollectibleIcon.transform, false);
					}));
				}
				break;
			
			default:
				// Conditions without a case, including locked ones, show the icon as a black
				// silhouette.
				CollectibleIcon.color = Color.black;
				break;
		}

		// No active task, or already Signed, leaves nothing to progress, so the completion label
		// replaces the next-task widgets.
		if (aActiveTask == null || aCollectibleCondition == ECollectibleCondition.Signed)
		{
			TaskCompleteContainer.SetActive(true);
		}
		else
		{
			// Next-task widgets appear when the template starts from a condition other than None
			// or unlocks through progression.
			bool nextTaskVisible = ((ECollectibleCondition) aTaskTemplate.initialCondition != ECollectibleCondition.None || aTaskTemplate.progressionUnlock);

			NextTaskElementList.ForEach((GameObject element) =>
			{
				element.SetActive(nextTaskVisible);
			});

			ECollectibleCondition taskCondition = (ECollectibleCondition) aActiveTask.Data.Condition;
			// Target and buff follow the active task's condition, not the collectible's current
			// one.
			int unlockTarget = aTaskTemplate.GetUnlockTarget(taskCondition);

			double buffPercentage;
			switch (taskCondition)
			{
				case ECollectibleCondition.Mint:
					buffPercentage = aBuffTemplate.mintBuffMultiplier;
					break;

				case ECollectibleCondition.Signed:
					buffPercentage = aBuffTemplate.signedBuffMultiplier;
					break;

				default:
					buffPercentage = aBuffTemplate.usedBuffMultiplier;
					break;
			}

			// Turns normalized progress into a count, e.g. 0.4 of a target of 25 gives 10 and
			// shows 10/25; Math.Round rounds midpoints to even, so 2.5 becomes 2.
			int taskCurrent = (int)System.Math.Round(aActiveTask.Data.NormalizedProgress * unlockTarget);

			CurrentTaskDescription.text = MonoSingleton<LocalizationDriver>.Instance.GetString(aTaskTemplate.nameLocalizationId).Replace("[x]", LocalizationUtil.Format(unlockTarget));
			NextTaskValue.text = string.Format("{0}/{1}", LocalizationUtil.Format(taskCurrent), LocalizationUtil.Format(unlockTarget));
			NextTaskProgress.value = (float) aActiveTask.Data.NormalizedProgress;
			SetCondition(NextCondition, aTaskTemplate.GetNextCondition(taskCondition));
			NextBuffDescription.text = MonoSingleton<LocalizationDriver>.Instance.GetString(aBuffTemplate.nameLocalizationId).Replace("[x]", buffPercentage.ToString());
			availabilityEnd = aActiveTask.Template.availabilityEnd;
		}
		
		mShopItem = aCollectibleTemplate.shopItem;
		// Relies on enum order: only conditions ordered below Signed can be bought.
		if (mShopItem != null && mShopItem.enabled && aCollectibleCondition < ECollectibleCondition.Signed)
		{
			// The price comes from evaluating the item's formula string, and the shop's end date
			// replaces the task's for the countdown.
			mPrice = NCalcUtil.Evaluate(mShopItem.priceFormula);
			availabilityEnd = mShopItem.availabilityEnd;
			ActivateSpecialConBagBanner();
			UpdateCurrencyStatus();
			
			m_BundleConfirmPriceText.text = m_BundlePriceText.text = LocalizationUtil.Format(mPrice);
			FeverButton.gameObject.SetActive(false);
			ProgressBar.gameObject.SetActive(false);
			SpecialConBagContainer.SetActive(true);
			UnselectItem();
		}
		else
		{
			// Without the shop flow the purchase widgets and banner are hidden; the fever button
			// shows only for unlocked collectibles with either of the two listed buff ids.
			FeverButton.gameObject.SetActive(unlocked && ( aBuffTemplate.referenceId == 61  ||  aBuffTemplate.referenceId == 62));
			m_BuyButton.gameObject.SetActive(false);
			ConfirmBuyPanel.gameObject.SetActive(false);
			SpecialConBagContainer.SetActive(false);
		}
	}
	
	/// <summary>
	/// The tracked load is stopped so its callback cannot refill the hidden panel.
	/// </summary>
	public void Hide()
	{
		ClearTaskPannel();
		
		if (mRDataLoadingCoroutine != null)
		{
			StopCoroutine(mRDataLoadingCoroutine);
			mRDataLoadingCoroutine = null;
		}
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Any value other than Used, Mint or Signed reads as Locked.
	/// </summary>
	private void SetCondition(Text aLabel, ECollectibleCondition aCondition)
    {
		string stringId;
		switch (aCondition)
		{
			case ECollectibleCondition.Used:
				stringId = EUiStringId.Collectible_Condition_Used;
				break;

			case ECollectibleCondition.Mint:
				stringId = EUiStringId.Collectible_Condition_Mint;
				break;

			case ECollectibleCondition.Signed:
				stringId = EUiStringId.Collectible_Condition_Signed;
				break;

			default:
				stringId = EUiStringId.Collectible_Condition_Locked;
				break;
		}
        
		aLabel.text = EUiStringId.GetString(stringId);
        aLabel.color = aCondition.ToColor();		
	}
	
	public void OnBuyButtonClicked()
	{
		// Uses the affordability computed at configuration; when short, the popup gets the
		// shortfall, e.g. price 500 with 320 held requests 180.
		if(mEnoughCashToBuy)
			SelectItem();
		else
			MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(mPlayerCurrency.CurrencyType, mPrice - mPlayerCurrency.Quantity);
	}
	
	public void OnConfirmBuyButtonClicked()
	{
		// On success the task is completed at Mint and the panel is rebuilt through Show; the
		// confirm panel closes whether or not the purchase went through.
		if(MonoSingleton<ShopModule>.Instance.RequestTransaction(mShopItem, 1.0f))
		{
			MonoSingleton<CollectibleModule>.Instance.TaskSystem.CompleteTask(selectedTaskTemplate.referenceId, (int) ECollectibleCondition.Mint);
			Show(selectedTaskTemplate);
		}
		UnselectItem();
	}
	
	public void OnCancelBuyButtonClicked()
	{
		UnselectItem();
	}
	
	private void UpdateCurrencyStatus()
	{
		if (mPlayerCurrency == null)
		{
			// Fetched once and cached; if it stays null, affordability and price colours keep
			// their previous values.
			mPlayerCurrency = MonoSingleton<InventoryModule>.Instance.GetCurrency(ECurrencyType.Real);
		}

		if (mPlayerCurrency == null)
		{
			return;
		}

		mEnoughCashToBuy = mPlayerCurrency.Quantity >= mPrice;

		// Both price labels turn red when the player cannot afford the item.
		Color color = mEnoughCashToBuy ? Color.white : Color.red;
		m_BundleConfirmPriceText.color = m_BundlePriceText.color = color;
	}
	
	private void SelectItem()
	{
		m_BuyButton.gameObject.SetActive(false);
		ConfirmBuyPanel.gameObject.SetActive(true);
	}
	
	public void UnselectItem()
	{
		m_BuyButton.gameObject.SetActive(true);
		ConfirmBuyPanel.gameObject.SetActive(false);
	}
}
