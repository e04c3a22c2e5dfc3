/*
 * Renders one pooled row of the in-game shop and runs its two-step purchase flow. When the virtual
 * scroll list unpools the row, UnPool passes the entry data to Setup. Setup prices the item, using
 * store metadata for in-app items and, for the rest, an evaluated formula scaled by the entry's
 * modifier and an optional promotion. It also fills texts and icons, picks one banner and may lock
 * the row behind a level requirement. Pool calls Pulldown, which stops coroutines, hides what
 * Setup turned on and unregisters from the update manager, so the recycled view starts hidden.
 * OnBuyButtonClicked checks funds and selects the row, then OnConfirmBuyButtonClicked requests the
 * transaction.
 */
using com.garrarel.conman.collectible.type;
using com.garrarel.conman.shop.bundle;
using com.garrarel.conman.shop.type.item;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using EnumExtension = BelmeZa.Extension.Dotnet.EnumExtension;
using Object = UnityEngine.Object;

/// <summary>
/// Besides the list item base, it implements IUpdatable so the update manager can drive OnUpdate
/// while a limited-availability countdown is shown.
/// </summary>
public class ShopItemView : VirtualScrollItem, IUpdatable
{
	private const string SELECTED_ANIMATION_NAME = "UI_ANIM_shopSelectedItem";

	private const string UNSELECTED_ANIMATION_NAME = "UI_ANIM_shopUnselectedItem";

	private const float SpecialConBagTimerRefresh = 1f;

	public GameObject m_SoftCurrencyBackgroundContainer;

	public GameObject m_HardCurrencyBackgroundContainer;

	public GameObject m_ConbagBackgroundContainer;

	public GameObject m_CollectibleBackgroundContainer;

	public CollectibleDetail m_CommonCollectibleDetail;

	public CollectibleDetail m_RareCollectibleDetail;

	public CollectibleDetail m_LegendaryCollectibleDetail;

	public GameObject m_BundleQuantityContainer;

	public GameObject m_FeaturedIconContainer;

	public GameObject m_SuperfanButtonAnimGameObject;

	public Transform m_BundleIconContainer;

	public Transform m_BundleConfirmIconContainer;

	public Transform m_BuyButtonCurrencyIconContainer;

	public Text m_BundleQuantityText;

	public Text m_BundlePriceText;

	public Text m_BundleConfirmPriceText;

	public Text m_BundleDiscountedPriceText;

	public Text m_SpecialMessageText;

	public Text m_ConfirmationMessageText;

	public Text m_CancelText;

	/// <summary>
	/// Gets a per-row id in Setup and is made non-interactable by Lock; Pulldown makes it
	/// interactable again.
	/// </summary>
	public ButtonIgloo m_BuyButton;

	[Space(10f)]
	public GameObject LimitedTimeSaleContainer;

	public Text LimitedTimeSaleLabel;

	public GameObject LimitedTimeSaleOriginalPriceContainer;

	public Text LimitedTimeSaleOriginalPrice;

	public Text LimitedTimeSaleDiscountPrice;

	[Space(10f)]
	public GameObject SpecialConBagContainer;

	public Text SpecialConBagLabel;

	public Text SpecialConBagTimer;

	[Space(10f)]
	public GameObject MostPopularContainer;

	public Text MostPopularLabel;

	[Space(10f)]
	public GameObject BestValueContainer;

	public Text BestValueLabel;

	[Space(10f)]
	public GameObject LockedContainer;

	public Text LockedLabel;

	[Space(10f)]
	public GameObject m_SuperfanBackgroundContainer;

	public GameObject m_SuperfanAnim;

	public SuperfanInfoPanel m_SuperfanInfoPanel;

	public GameObject m_CommonSuperfanBG;

	public GameObject m_RareSuperfanBG;

	public GameObject m_LegendarySuperfanBG;

	/// <summary>
	/// Fetched in Setup; SelectItem and UnselectItem play their animations on it, so neither can
	/// work before the first Setup.
	/// </summary>
	private Animator mAnimator;

	/// <summary>
	/// Entry currently bound to this row, replaced on every Setup; its shop type and callbacks
	/// decide the purchase path.
	/// </summary>
	private ShopScrollEntryData mEntryData;

	private Currency mPlayerCurrency;

	/// <summary>
	/// Recomputed by UpdateCurrencyStatus; OnBuyButtonClicked consults it for every shop except
	/// hard currency and special offers.
	/// </summary>
	private bool mEnoughCashToBuy;

	private bool mSelected;

	/// <summary>
	/// Displayed, possibly discounted price; mOriginalPrice keeps the value before the promotion
	/// ratio. Both are set only on the non-in-app path of Setup, and a difference between them
	/// marks an active sale.
	/// </summary>
	private int mPrice;

	private int mOriginalPrice;

	/// <summary>
	/// Seconds left until the next countdown refresh, decremented in OnUpdate.
	/// </summary>
	private float mSpecialConBagTimerRefresh;

	/// <summary>
	/// Time context whose delta time drives the countdown; set in ActivateSpecialConBagBanner
	/// before registering with the update manager.
	/// </summary>
	private TimeContext mTimeContext;

	/// <summary>
	/// True only when both the start and the end of the item's availability convert to timestamps
	/// that are not approximately zero, so an item with only one bound set counts as unlimited.
	/// Setup uses it to choose the countdown banner and to keep the promotion ratio from applying.
	/// </summary>
	private bool HasLimitedAvailability
	{
		get
		{
			double availabilityStart = MonoSingleton<TimeModule>.Instance.ToTimestamp(mEntryData.Item.availabilityStart);
			double availabilityEnd = MonoSingleton<TimeModule>.Instance.ToTimestamp(mEntryData.Item.availabilityEnd);
			return !availabilityStart.ApproximatesToDouble(0.0, 0.0) && !availabilityEnd.ApproximatesToDouble(0.0, 0.0);
		}
	}

	/// <summary>
	/// Unregisters from the update manager so a destroyed row receives no more OnUpdate calls, then
	/// runs the base teardown.
	/// </summary>
	protected void OnDestroy()
	{
		MonoSingleton<UpdateManager>.Instance.Unregister(this);
		base.OnDestroy();
	}

	/// <summary>
	/// Runs the base unpool first so MetaData holds the new entry, then casts its data to the shop
	/// entry type and binds it.
	/// </summary>
	public override void UnPool(IVirtualScrollItemMetaData aMetaData)
	{
		base.UnPool(aMetaData);
		Setup((ShopScrollEntryData)base.MetaData.Data);
	}

	/// <summary>
	/// Expects a view cleared by Pulldown: it mostly turns elements on, so anything left active
	/// from a previous entry would stay visible.
	/// </summary>
	public void Setup(ShopScrollEntryData data)
	{
		mAnimator = GetComponent<Animator>();
		mEntryData = data;
		// Offsets the button id by the entry index, so rows at different indices get different
		// ids.
		m_BuyButton.SetUniqueId(2001 + mEntryData.Index);
		ShopBundle shopBundle = null;
		ShopBundleItem shopBundleItem = null;
		// Only the first item of a referenced bundle feeds the quantity text; the bundle is also
		// kept for the level lock check further down.
		if (!string.IsNullOrEmpty(mEntryData.Item.bundle))
		{
			shopBundle = MonoSingleton<TemplateManager>.Instance.GetTemplate<ShopBundle>(mEntryData.Item.bundle);
			shopBundleItem = shopBundle.itemList[0];
		}
		if (shopBundleItem != null && m_BundleQuantityText != null)
		{
			// The quantity is a formula string evaluated at display time and then formatted for
			// the current locale.
			m_BundleQuantityText.text = LocalizationUtil.Format(NCalcUtil.Evaluate(shopBundleItem.quantityFormula));
		}
		// In-app items show the store's localized price string and no currency icon; their prices
		// never go through mPrice.
		InAppShopItem inAppShopItem = mEntryData.Item as InAppShopItem;
		if (inAppShopItem != null)
		{
			ProductMetadata inAppPurchasePrice = MonoSingleton<ShopModule>.Instance.GetInAppPurchasePrice(inAppShopItem.inAppSku);
			if (m_BundlePriceText != null)
			{
				m_BundlePriceText.text = m_BundleConfirmPriceText.text = inAppPurchasePrice.localizedPriceString;
			}
			SetBuyButtonCurrencyIcon(ECurrencyType.Real);
			// A full-price SKU marks a sale: its store price is treated as the original and the
			// item's own SKU price as the discounted one.
			if (!string.IsNullOrEmpty(inAppShopItem.fullPriceInAppSku))
			{
				ProductMetadata inAppPurchasePrice2 = MonoSingleton<ShopModule>.Instance.GetInAppPurchasePrice(inAppShopItem.fullPriceInAppSku);
				ActivateLimitedTimeSaleBannerForIAP(inAppPurchasePrice2, inAppPurchasePrice);
			}
		}
		else
		{
			// SetLootPrice writes the loot price into priceFormula, so it has to run before that
			// formula is evaluated on the next lines.
			if (mEntryData.Shop == EShop.Collectibles)
			{
				SetLootPrice(mEntryData.Item.id);
			}
			ShopItem shopItem = (ShopItem)mEntryData.Item;
			// Example: a formula giving 100 with a modifier of 1.5 sets both prices to 150.
			mPrice = (mOriginalPrice = ApplyPriceModifier(NCalcUtil.Evaluate(shopItem.priceFormula), mEntryData.PriceModifier));
			// The promotion applies only when the entry flags a sale, the ratio is not 1 and the
			// item has no availability window. With 150 and a ratio of 0.75, 112.5 is rounded up
			// to 113, which later triggers the sale banner.
			if (mEntryData.LimitedTimeSaleActive && shopItem.promotionRatio != 1.0 && !HasLimitedAvailability)
			{
				mPrice = (int)Math.Ceiling((double)mPrice * shopItem.promotionRatio);
			}
			// The player's balance in the item's currency must be set before UpdateCurrencyStatus
			// compares it with mPrice.
			mPlayerCurrency = MonoSingleton<InventoryModule>.Instance.GetCurrency(shopItem.currencyType);
			UpdateCurrencyStatus();
			if (m_BundlePriceText != null)
			{
				m_BundlePriceText.text = m_BundleConfirmPriceText.text = LocalizationUtil.Format(mPrice);
			}
			SetBuyButtonCurrencyIcon((ECurrencyType)shopItem.currencyType);
			// Bundles with reference id 18 or 20 are locked when the user level is below the level
			// from the matching configuration; Lock receives the unlock label filled with that
			// level.
			if (shopBundle != null)
			{
				if (shopBundle.referenceId == 18)
				{
					int requiredLevelForFans = MonoSingleton<ConventionModule>.Instance.AttendeesConfiguration.requiredLevelForFans;
					if (MonoSingleton<InventoryModule>.Instance.UserLevel < requiredLevelForFans)
					{
						string @string = EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label);
						Lock(LocalizationUtil.ReplaceStringInString(@string, requiredLevelForFans.ToString()));
					}
				}
				else if (shopBundle.referenceId == 20)
				{
					int levelForDecorations = MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForDecorations;
					if (MonoSingleton<InventoryModule>.Instance.UserLevel < levelForDecorations)
					{
						string string2 = EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label);
						Lock(LocalizationUtil.ReplaceStringInString(string2, levelForDecorations.ToString()));
					}
				}
			}
		}
		if (m_SpecialMessageText != null)
		{
			m_SpecialMessageText.text = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(mEntryData.Item.messageLocalizationId);
		}
		// Turns on the background for the shop type. The ConBag, SoftCurrency and Collectibles
		// cases also start the once-per-second price color refresh, which runs until Pulldown
		// stops all coroutines.
		switch (mEntryData.Shop)
		{
		case EShop.ConBag:
			m_ConbagBackgroundContainer.SetActive(true);
			SetBundleIcon(mEntryData.Item.iconName);
			StartCoroutine(UpdatePriceColor());
			break;
		case EShop.HardCurrency:
			m_HardCurrencyBackgroundContainer.SetActive(true);
			SetBundleIcon(mEntryData.Item.iconName);
			break;
		case EShop.SoftCurrency:
			m_SoftCurrencyBackgroundContainer.SetActive(true);
			SetBundleIcon(mEntryData.Item.iconName);
			StartCoroutine(UpdatePriceColor());
			break;
		// Collectible rows show the loot store entry through SetLoot instead of a bundle icon.
		case EShop.Collectibles:
			SetLoot(mEntryData.Item.id);
			StartCoroutine(UpdatePriceColor());
			break;
		}
		if (m_SuperfanButtonAnimGameObject != null)
		{
			m_SuperfanButtonAnimGameObject.SetActive(mEntryData.Shop == EShop.ConBag);
		}
		// At most one banner is shown, in this priority: availability countdown, then sale (not
		// for hard currency, and only when mPrice was lowered), then best value, then most
		// popular.
		if (HasLimitedAvailability)
		{
			ActivateSpecialConBagBanner();
		}
		else if (mEntryData.Shop != EShop.HardCurrency && mPrice < mOriginalPrice)
		{
			ActivateLimitedTimeSaleBanner();
		}
		else if (mEntryData.Item.bestOffer)
		{
			ActivateBestValueBanner();
		}
		else if (mEntryData.Item.mostPopular)
		{
			ActivateMostPopularBanner();
		}
		if (m_ConfirmationMessageText != null)
		{
			m_ConfirmationMessageText.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Confrimation);
		}
		if (m_CancelText != null)
		{
			m_CancelText.text = EUiStringId.GetString(EUiStringId.General_Button_Cancel);
		}
	}

	/// <summary>
	/// Superfan entries get the fixed formula "200" and collectibles the price from
	/// GetCollectiblePrice; any other type leaves an empty formula. The result overwrites
	/// priceFormula on the entry's item object, which Setup evaluates right after.
	/// </summary>
	private void SetLootPrice(string id)
	{
		GenericSaveState.LootStoreItemInfo lootStoreItem = MonoSingleton<SaveModule>.Instance.ActiveSaveState.GetLootStoreItem(id);
		string price = string.Empty;
		switch ((GenericSaveState.LootStoreItemType)lootStoreItem.Type)
		{
		case GenericSaveState.LootStoreItemType.Superfan:
			price = "200";
			break;
		case GenericSaveState.LootStoreItemType.Collectible:
		{
			AbstractCollectible collectibleTemplate = MonoSingleton<CollectibleModule>.Instance.TemplateById[lootStoreItem.ID];
			price = GetCollectiblePrice(collectibleTemplate, (ECollectibleCondition)lootStoreItem.Condition).ToString();
			break;
		}
		}
		ShopItem shopItem = (ShopItem)mEntryData.Item;
		shopItem.priceFormula = price;
	}

	/// <summary>
	/// Enables the background and detail panel matching the loot store entry's type and rarity. It
	/// is also called after a collectible purchase to refresh the row.
	/// </summary>
	private void SetLoot(string id)
	{
		GenericSaveState.LootStoreItemInfo lootStoreItem = MonoSingleton<SaveModule>.Instance.ActiveSaveState.GetLootStoreItem(id);
		switch ((GenericSaveState.LootStoreItemType)lootStoreItem.Type)
		{
		case GenericSaveState.LootStoreItemType.Superfan:
		{
			m_SuperfanBackgroundContainer.SetActive(true);
			Superfan superfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(lootStoreItem.ID);
			// Locked superfans display rank 0 and unlocked ones their rank plus one, so rank 2
			// shows as 3. The same value selects the animation resource.
			int displayedRank = ((!superfan.Progression.IsUnlocked) ? 0 : (superfan.Progression.Rank + 1));
			DisplaySuperfanAnim(superfan, displayedRank);
			switch (superfan.Rarity)
			{
			case ESuperfanRarity.Common:
				m_CommonSuperfanBG.gameObject.SetActive(true);
				m_SuperfanInfoPanel.Show(superfan, displayedRank);
				break;
			case ESuperfanRarity.Rare:
				m_RareSuperfanBG.gameObject.SetActive(true);
				m_SuperfanInfoPanel.Show(superfan, displayedRank);
				break;
			case ESuperfanRarity.Legendary:
				m_LegendarySuperfanBG.gameObject.SetActive(true);
				m_SuperfanInfoPanel.Show(superfan, displayedRank);
				break;
			}
			break;
		}
		case GenericSaveState.LootStoreItemType.Collectible:
		{
			m_CollectibleBackgroundContainer.SetActive(true);
			CollectibleData collectibleData = MonoSingleton<InventoryModule>.Instance.SafeGetCollectible(lootStoreItem.ID);
			AbstractCollectible abstractCollectible = MonoSingleton<CollectibleModule>.Instance.TemplateById[lootStoreItem.ID];
			switch ((ECollectibleRarity)abstractCollectible.rarity)
			{
			case ECollectibleRarity.Common:
				m_CommonCollectibleDetail.gameObject.SetActive(true);
				m_CommonCollectibleDetail.ShowCollectible(abstractCollectible, (ECollectibleCondition)lootStoreItem.Condition, true);
				break;
			case ECollectibleRarity.Rare:
				m_RareCollectibleDetail.gameObject.SetActive(true);
				m_RareCollectibleDetail.ShowCollectible(abstractCollectible, (ECollectibleCondition)lootStoreItem.Condition, true);
				break;
			case ECollectibleRarity.Legendary:
				m_LegendaryCollectibleDetail.gameObject.SetActive(true);
				m_LegendaryCollectibleDetail.ShowCollectible(abstractCollectible, (ECollectibleCondition)lootStoreItem.Condition, true);
				break;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Prices come from a fixed rarity-by-condition table; for example, a Rare Mint collectible
	/// costs 54 and a Legendary Signed one costs 126. Any unlisted rarity or condition yields 0.
	/// </summary>
	private int GetCollectiblePrice(AbstractCollectible collectibleTemplate, ECollectibleCondition condition)
	{
		switch ((ECollectibleRarity)collectibleTemplate.rarity)
		{
		case ECollectibleRarity.Common:
			switch (condition)
			{
			case ECollectibleCondition.Used:
				return 23;
			case ECollectibleCondition.Mint:
				return 44;
			case ECollectibleCondition.Signed:
				return 66;
			default:
				return 0;
			}
		case ECollectibleRarity.Rare:
			switch (condition)
			{
			case ECollectibleCondition.Used:
				return 33;
			case ECollectibleCondition.Mint:
				return 54;
			case ECollectibleCondition.Signed:
				return 86;
			default:
				return 0;
			}
		case ECollectibleRarity.Legendary:
			switch (condition)
			{
			case ECollectibleCondition.Used:
				return 43;
			case ECollectibleCondition.Mint:
				return 64;
			case ECollectibleCondition.Signed:
				return 126;
			default:
				return 0;
			}
		default:
			return 0;
		}
	}

	/// <summary>
	/// Clears any previous clip before loading, because SetAnimProgression adds a new
	/// RuntimeMovieClip component each time.
	/// </summary>
	private void DisplaySuperfanAnim(Superfan superfan, int rank)
	{
		m_SuperfanAnim.SetActive(true);
		CleanAnim(m_SuperfanAnim);
		StartCoroutine(LoadSuperfanAnim(superfan, rank));
	}

	/// <summary>
	/// Only a clip component that has a skeleton name is stopped and destroyed; a missing component
	/// or one without a skeleton is left as it is.
	/// </summary>
	private void CleanAnim(GameObject aAnimGameObject)
	{
		RuntimeMovieClip component = aAnimGameObject.GetComponent<RuntimeMovieClip>();
		if (component != null && !string.IsNullOrEmpty(component.skeletonName))
		{
			component.Stop();
			component.Destroy();
		}
	}

	/// <summary>
	/// Waits for the superfan's clip resource for the given rank to load, then attaches it as the
	/// main asset so it plays.
	/// </summary>
	private IEnumerator LoadSuperfanAnim(Superfan superfan, int rank)
	{
		RData asset = MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(superfan.Id, rank);
		yield return asset.Load();
		SetAnimProgression(superfan, asset, m_SuperfanAnim, true);
	}

	/// <summary>
	/// Adds a new clip component, looks up the skeleton id by the asset's name in the clip library
	/// and initializes the clip. With the default level of -1, any rank of at least -1 keeps shader
	/// 0 and lower ranks get the darkening shader. The main asset plays the idle animation; other
	/// assets stop on its first frame.
	/// </summary>
	private void SetAnimProgression(Superfan superfan, RData aMovieClipAsset, GameObject aAnimContainer, bool aIsMainAsset, int aLevel = -1)
	{
		RuntimeMovieClip runtimeMovieClip = aAnimContainer.AddComponent<RuntimeMovieClip>();
		runtimeMovieClip.updateWhenOffscreen = false;
		aAnimContainer.SetActive(true);
		MovieClipAsset movieClipAsset = (MovieClipAsset)aMovieClipAsset.target;
		byte skeletonId = movieClipAsset.library.skeletons.lookup[aMovieClipAsset.name];
		runtimeMovieClip.Init(movieClipAsset.library, skeletonId, 0, byte.MaxValue, 0, false, true, false, float.NaN, -1, true, 0, true, true);
		runtimeMovieClip.shaderId = ((superfan.Progression.Rank >= aLevel) ? (ushort)0 : SuperfanUtil.DarkenShaderId);
		if (aIsMainAsset)
		{
			runtimeMovieClip.GotoAndPlay(EnumExtension.GetAttributeExt<SkinAnimations.AnimationAttribute>(SkinAnimations.EAnimations.Idle).InName);
		}
		else
		{
			runtimeMovieClip.GotoAndStop(EnumExtension.GetAttributeExt<SkinAnimations.AnimationAttribute>(SkinAnimations.EAnimations.Idle).InName, 0);
		}
	}

	/// <summary>
	/// Undoes Setup: it stops the price color and animation coroutines, unselects the row, hides
	/// the backgrounds, details and banners that Setup or Lock may enable, restores the quantity
	/// container and buy button, and unregisters the countdown. Each reference except the buy
	/// button is null-checked.
	/// </summary>
	public void Pulldown()
	{
		StopAllCoroutines();
		if (mSelected)
		{
			UnselectItem();
		}
		if (m_SoftCurrencyBackgroundContainer != null)
		{
			m_SoftCurrencyBackgroundContainer.SetActive(false);
		}
		if (m_HardCurrencyBackgroundContainer != null)
		{
			m_HardCurrencyBackgroundContainer.SetActive(false);
		}
		if (m_ConbagBackgroundContainer != null)
		{
			m_ConbagBackgroundContainer.SetActive(false);
		}
		if (m_CollectibleBackgroundContainer != null)
		{
			m_CollectibleBackgroundContainer.SetActive(false);
		}
		if (m_SuperfanBackgroundContainer != null)
		{
			m_SuperfanBackgroundContainer.SetActive(false);
		}
		if (m_CommonCollectibleDetail != null)
		{
			m_CommonCollectibleDetail.gameObject.SetActive(false);
		}
		if (m_RareCollectibleDetail != null)
		{
			m_RareCollectibleDetail.gameObject.SetActive(false);
		}
		if (m_LegendaryCollectibleDetail != null)
		{
			m_LegendaryCollectibleDetail.gameObject.SetActive(false);
		}
		if (m_BundleQuantityContainer != null)
		{
			m_BundleQuantityContainer.gameObject.SetActive(true);
		}
		if (m_SuperfanButtonAnimGameObject != null)
		{
			m_SuperfanButtonAnimGameObject.SetActive(false);
		}
		if (MostPopularContainer != null)
		{
			MostPopularContainer.SetActive(false);
		}
		if (BestValueContainer != null)
		{
			BestValueContainer.SetActive(false);
		}
		if (LimitedTimeSaleContainer != null)
		{
			LimitedTimeSaleContainer.SetActive(false);
		}
		if (LimitedTimeSaleOriginalPriceContainer != null)
		{
			LimitedTimeSaleOriginalPriceContainer.SetActive(false);
		}
		if (SpecialConBagContainer != null)
		{
			SpecialConBagContainer.SetActive(false);
		}
		if (LockedContainer != null)
		{
			LockedContainer.SetActive(false);
		}
		m_BuyButton.interactable = true;
		MonoSingleton<UpdateManager>.Instance.Unregister(this);
	}

	/// <summary>
	/// Clears the row before it goes back to the pool, so a reused view starts from the hidden
	/// state that Setup expects.
	/// </summary>
	public override void Pool()
	{
		Pulldown();
		base.Pool();
	}

	/// <summary>
	/// Scales the price and rounds to the nearest integer. For example, 100 × 1.25 gives 125, and
	/// 99 × 0.5 gives 49.5, which Mathf.RoundToInt rounds to the even value 50.
	/// </summary>
	private int ApplyPriceModifier(int aPrice, float aModifier)
	{
		return Mathf.RoundToInt((float)aPrice * aModifier);
	}

	private void SetBuyButtonCurrencyIcon(ECurrencyType aCurrencyType)
	{
		// Real-money and None currencies show no currency icon, because the localized price
		// string already carries its symbol.
		if (aCurrencyType == ECurrencyType.Real || aCurrencyType == ECurrencyType.None)
		{
			if (m_BuyButtonCurrencyIconContainer != null)
			{
				m_BuyButtonCurrencyIconContainer.gameObject.SetActive(false);
			}
			if (m_BundleConfirmIconContainer != null)
			{
				m_BundleConfirmIconContainer.gameObject.SetActive(false);
			}
			return;
		}
		// Replaces any existing icon so the container holds a single instance of the entry's
		// currency icon. Hard currency rows skip the confirm icon.
		m_BuyButtonCurrencyIconContainer.gameObject.SetActive(true);
		if (m_BuyButtonCurrencyIconContainer.childCount > 0)
		{
			m_BuyButtonCurrencyIconContainer.GetChild(0).gameObject.Destroy();
		}
		GameObject gameObject = Object.Instantiate(mEntryData.BuyButtonIconRData.target as GameObject);
		gameObject.transform.SetParent(m_BuyButtonCurrencyIconContainer, false);
		if (mEntryData.Shop != EShop.HardCurrency)
		{
			if (m_BundleConfirmIconContainer.childCount > 0)
			{
				m_BundleConfirmIconContainer.GetChild(0).gameObject.Destroy();
			}
			GameObject buyButtonIcon = Object.Instantiate(mEntryData.BuyButtonIconRData.target as GameObject);
			buyButtonIcon.transform.SetParent(m_BundleConfirmIconContainer, false);
		}
	}

	/// <summary>
	/// Replaces the first child with a new instance of the named shop item icon, so the row keeps
	/// one icon.
	/// </summary>
	private void SetBundleIcon(string aIconName)
	{
		if (m_BundleIconContainer.childCount > 0)
		{
			m_BundleIconContainer.GetChild(0).gameObject.Destroy();
		}
		RData shopItemIconRData = MonoSingleton<ResourceModule>.Instance.Ui.GetShopItemIconRData(aIconName);
		GameObject gameObject = Object.Instantiate(shopItemIconRData.target as GameObject);
		gameObject.transform.SetParent(m_BundleIconContainer, false);
	}

	/// <summary>
	/// Marks the row selected, hides the superfan button animation and the special message, and
	/// plays the selected animation; UnselectItem reverses these steps.
	/// </summary>
	private void SelectItem()
	{
		mSelected = true;
		if (m_SuperfanButtonAnimGameObject != null)
		{
			m_SuperfanButtonAnimGameObject.SetActive(false);
		}
		if (m_SpecialMessageText != null)
		{
			m_SpecialMessageText.gameObject.SetActive(false);
		}
		mAnimator.Play("UI_ANIM_shopSelectedItem");
	}

	/// <summary>
	/// Does nothing while no player currency is set, as for in-app items. Otherwise the prices turn
	/// red when the balance is below mPrice, for example 100 held against 113.
	/// </summary>
	private void UpdateCurrencyStatus()
	{
		if (!(mPlayerCurrency == null))
		{
			mEnoughCashToBuy = mPlayerCurrency.Quantity >= mPrice;
			if (m_BundlePriceText != null)
			{
				m_BundlePriceText.color = m_BundleConfirmPriceText.color = (!mEnoughCashToBuy) ? Color.red : Color.white;
			}
			if (LimitedTimeSaleDiscountPrice != null)
			{
				LimitedTimeSaleDiscountPrice.color = ((!mEnoughCashToBuy) ? Color.red : Color.white);
			}
		}
	}

	/// <summary>
	/// Rechecks affordability every second so prices change color as the balance changes; the same
	/// WaitForSeconds instance is reused on every pass.
	/// </summary>
	private IEnumerator UpdatePriceColor()
	{
		WaitForSeconds seconds = new WaitForSeconds(1f);
		while (true)
		{
			UpdateCurrencyStatus();
			yield return seconds;
		}
	}

	/// <summary>
	/// Guarded by mSelected, so repeated calls don't replay the animation. The superfan button
	/// animation comes back only for ConBag items that are not marked as best offer.
	/// </summary>
	public void UnselectItem()
	{
		if (mSelected)
		{
			mSelected = false;
			if (m_SuperfanButtonAnimGameObject != null)
			{
				m_SuperfanButtonAnimGameObject.SetActive(mEntryData.Shop == EShop.ConBag && !mEntryData.Item.bestOffer);
			}
			if (m_SpecialMessageText != null)
			{
				m_SpecialMessageText.gameObject.SetActive(true);
			}
			mAnimator.Play("UI_ANIM_shopUnselectedItem");
		}
	}

	/// <summary>
	/// Shows the lock label and disables buying; Pulldown clears both when the row is pooled.
	/// </summary>
	public void Lock(string aLockedString)
	{
		LockedContainer.SetActive(true);
		LockedLabel.text = aLockedString;
		m_BuyButton.interactable = false;
	}

	private void ActivateBestValueBanner()
	{
		BestValueLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Best_Value);
		BestValueContainer.SetActive(true);
	}

	private void ActivateMostPopularBanner()
	{
		MostPopularLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Most_Popular);
		MostPopularContainer.SetActive(true);
	}

	/// <summary>
	/// The percentage label is set only for a ratio below 1; a ratio of 0.75 shows "25%". The
	/// original and discounted prices come from mOriginalPrice and mPrice.
	/// </summary>
	private void ActivateLimitedTimeSaleBanner()
	{
		ShopItem shopItem = (ShopItem)mEntryData.Item;
		if (shopItem.promotionRatio < 1.0)
		{
			LimitedTimeSaleLabel.text = $"{Mathf.CeilToInt((float)(1.0 - shopItem.promotionRatio) * 100f)}%";
		}
		LimitedTimeSaleOriginalPrice.text = mOriginalPrice.ToString();
		if (LimitedTimeSaleDiscountPrice != null)
		{
			LimitedTimeSaleDiscountPrice.text = mPrice.ToString();
		}
		LimitedTimeSaleContainer.SetActive(true);
		LimitedTimeSaleOriginalPriceContainer.SetActive(true);
	}

	/// <summary>
	/// The percentage is computed from the two store prices in decimal and rounded up: 3.99 against
	/// 7.99 gives about 50.06, which shows as "51%".
	/// </summary>
	private void ActivateLimitedTimeSaleBannerForIAP(ProductMetadata originalProduct, ProductMetadata discountProduct)
	{
		LimitedTimeSaleLabel.text = $"{Mathf.CeilToInt((float)((decimal)1 - discountProduct.localizedPrice / originalProduct.localizedPrice) * 100f)}%";
		LimitedTimeSaleOriginalPrice.text = originalProduct.localizedPriceString;
		if (m_BundleDiscountedPriceText != null)
		{
			m_BundleDiscountedPriceText.text = discountProduct.localizedPriceString;
		}
		if (LimitedTimeSaleContainer != null)
		{
			LimitedTimeSaleContainer.SetActive(true);
		}
		if (LimitedTimeSaleOriginalPriceContainer != null)
		{
			LimitedTimeSaleOriginalPriceContainer.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the sale banner and falls back to the next banner in Setup's priority order: best
	/// value, then most popular.
	/// </summary>
	public void DeactivateLimitedTimeSaleBanner()
	{
		LimitedTimeSaleContainer.SetActive(false);
		LimitedTimeSaleOriginalPriceContainer.SetActive(false);
		if (mEntryData.Item.bestOffer)
		{
			ActivateBestValueBanner();
		}
		else if (mEntryData.Item.mostPopular)
		{
			ActivateMostPopularBanner();
		}
	}

	/// <summary>
	/// Shows the countdown with its first value, sets the refresh timer to one second and registers
	/// with the update manager so OnUpdate starts ticking.
	/// </summary>
	private void ActivateSpecialConBagBanner()
	{
		SpecialConBagLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Limited_Banner_Special_Conbag);
		SpecialConBagTimer.text = GetSpecialConBagTimer();
		SpecialConBagContainer.SetActive(true);
		mSpecialConBagTimerRefresh = 1f;
		mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.General);
		MonoSingleton<UpdateManager>.Instance.Register(this);
	}

	public void OnUpdate()
	{
		// The countdown text refreshes roughly once per second, using the general time
		// context's delta time.
		mSpecialConBagTimerRefresh -= mTimeContext.DeltaTime;
		if (!(mSpecialConBagTimerRefresh > 0f))
		{
			mSpecialConBagTimerRefresh = 1f;
			// While server time is before the availability end, only the text is updated. Once
			// that time is reached, the row unregisters and passes itself to the expiry handler.
			if (MonoSingleton<TimeModule>.Instance.ServerTimestamp < MonoSingleton<TimeModule>.Instance.ToTimestamp(mEntryData.Item.availabilityEnd))
			{
				SpecialConBagTimer.text = GetSpecialConBagTimer();
				return;
			}
			MonoSingleton<UpdateManager>.Instance.Unregister(this);
			if (mEntryData.ItemAvailabilityExpiredHandler != null)
			{
				mEntryData.ItemAvailabilityExpiredHandler(this);
			}
		}
	}

	/// <summary>
	/// Divides the remaining timestamp difference by 1000 before formatting; a difference of 90000
	/// is passed on as 90.
	/// </summary>
	private string GetSpecialConBagTimer()
	{
		double availabilityEnd = MonoSingleton<TimeModule>.Instance.ToTimestamp(mEntryData.Item.availabilityEnd);
		return TimeFormatUtil.FormatTimeFromValue((availabilityEnd - MonoSingleton<TimeModule>.Instance.ServerTimestamp) / 1000.0);
	}

	/// <summary>
	/// Hard currency and special offer rows skip the balance check. Otherwise a shortfall opens the
	/// not-enough-currency popup with the missing amount, for example 113 − 100 = 13.
	/// </summary>
	public void OnBuyButtonClicked()
	{
		if (mEntryData.Shop == EShop.HardCurrency || mEntryData.Shop == EShop.SpecialOffer || mEnoughCashToBuy)
		{
			SelectItem();
			if (mEntryData.BuyButtonClicked != null)
			{
				mEntryData.BuyButtonClicked(this);
			}
		}
		else
		{
			MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(mPlayerCurrency.CurrencyType, mPrice - mPlayerCurrency.Quantity);
		}
	}

	/// <summary>
	/// The confirm callback always runs first. Special offers then finish at once, and in-app items
	/// wait for the shop module's transaction event. All other items request the transaction and
	/// report success right after the request.
	/// </summary>
	public void OnConfirmBuyButtonClicked()
	{
		if (mEntryData.ConfirmBuyButtonClicked != null)
		{
			mEntryData.ConfirmBuyButtonClicked();
		}
		if (mEntryData.Shop == EShop.SpecialOffer)
		{
			UnselectItem();
			UpdateCurrencyStatus();
			if (mEntryData.ItemPurchaseSuccessful != null)
			{
				mEntryData.ItemPurchaseSuccessful();
			}
		}
		else if (mEntryData.Item is InAppShopItem)
		{
			// Subscribes before requesting so the result reaches OnTransactionProcessed, which
			// removes the handler again.
			MonoSingleton<ShopModule>.Instance.TransactionProcessed += OnTransactionProcessed;
			MonoSingleton<ShopModule>.Instance.RequestTransaction(mEntryData.Item, mEntryData.PriceModifier);
		}
		else
		{
			ShopBundle shopBundle = null;
			// Collectible loot entries are bought through a one-item bundle built here.
			// Collectibles carry their condition and a quantity of 1. Superfans carry the tokens
			// still missing; for example, 30 required minus 12 held gives 18.
			if (mEntryData.Shop == EShop.Collectibles)
			{
				GenericSaveState.LootStoreItemInfo lootStoreItem = MonoSingleton<SaveModule>.Instance.ActiveSaveState.GetLootStoreItem(mEntryData.Item.id);
				switch ((GenericSaveState.LootStoreItemType)lootStoreItem.Type)
				{
				case GenericSaveState.LootStoreItemType.Collectible:
					shopBundle = new ShopBundle();
					shopBundle.itemList = new System.Collections.Generic.List<ShopBundleItem>(1)
					{
						new ShopBundleItem
						{
							enabled = true,
							customizationId = lootStoreItem.Condition,
							quantityFormula = "1",
							specificId = lootStoreItem.ID,
							type = 11
						}
					};
					break;
				case GenericSaveState.LootStoreItemType.Superfan:
				{
					Superfan superfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(lootStoreItem.ID);
					shopBundle = new ShopBundle();
					shopBundle.itemList = new System.Collections.Generic.List<ShopBundleItem>(1)
					{
						new ShopBundleItem
						{
							enabled = true,
							quantityFormula = (superfan.Progression.RequiredToken - superfan.Progression.Tokens).ToString(),
							specificId = lootStoreItem.ID,
							type = 4
						}
					};
					break;
				}
				}
			}
			// While the view shows the discounted price, the request carries the price modifier
			// multiplied by promotionRatio. For example, 1.0 × 0.8 sends 0.8.
			double priceModifier = mEntryData.PriceModifier;
			if (mEntryData.Item is ShopItem && mPrice != mOriginalPrice)
			{
				priceModifier *= ((ShopItem)mEntryData.Item).promotionRatio;
			}
			MonoSingleton<ShopModule>.Instance.RequestTransaction(mEntryData.Item, (float)priceModifier, shopBundle);
			UnselectItem();
			UpdateCurrencyStatus();
			if (mEntryData.ItemPurchaseSuccessful != null)
			{
				mEntryData.ItemPurchaseSuccessful();
			}
			// Reruns SetLoot so the collectible row shows the loot store entry again after the
			// purchase.
			if (mEntryData.Shop == EShop.Collectibles)
			{
				SetLoot(mEntryData.Item.id);
			}
		}
	}

	/// <summary>
	/// Unsubscribes first so each request is handled once. No network shows an error popup, and
	/// success unselects the row, refreshes it and reports the purchase. Any other status only ends
	/// the subscription.
	/// </summary>
	private void OnTransactionProcessed(ShopModule.ETransactionStatusCode aStatusCode)
	{
		MonoSingleton<ShopModule>.Instance.TransactionProcessed -= OnTransactionProcessed;
		GenericMessagePopupData genericMessagePopupData;
		switch (aStatusCode)
		{
		case ShopModule.ETransactionStatusCode.NoNetworkAvailable:
			genericMessagePopupData = new GenericMessagePopupData
			{
				TitleText = EAppStringId.GetString(EAppStringId.App_Asset_Bundles_Template_Error_Title),
				MessageText = EAppStringId.GetString(EAppStringId.App_No_Network_Connection),
				ButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay)
			};
			MonoSingleton<PopupManager>.Instance.ShowPopup(genericMessagePopupData);
			break;
		case ShopModule.ETransactionStatusCode.Success:
			UnselectItem();
			UpdateCurrencyStatus();
			if (mEntryData.ItemPurchaseSuccessful != null)
			{
				mEntryData.ItemPurchaseSuccessful();
			}
			break;
		}
	}

	/// <summary>
	/// Cancelling only leaves the selected state; no transaction is requested.
	/// </summary>
	public void OnCancelBuyButtonClicked()
	{
		UnselectItem();
	}
}
