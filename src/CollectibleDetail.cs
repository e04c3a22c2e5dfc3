/*
 * Shows one collectible's detail view: rarity, localized name, owned counts per condition, a tab
 * bar for the chosen condition, and an icon styled for that condition. ShowCollectible is the
 * entry point. It caches the template, the player's unlocked copy and the preview image handle,
 * then ShowTab picks the condition and applies it. SetIcon loads the preview asset and then the
 * condition's overlay asset through coroutines, and only the newest request applies its result.
 * This component owns the preview handle: it is disposed when replaced and unloaded when the
 * component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.collectible.type;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class CollectibleDetail : MonoBehaviour
{
	public Text RarityLabel;
	public Text CollectableName;

	public GameObject UsedTabBar;
	public GameObject MintTabBar;
	public GameObject SignedTabBar;

	public List<Text> UsedTabLabelList;
	public List<Text> UsedTabCountList;

	public List<Text> MintTabLabelList;
	public List<Text> MintTabCountList;

	public List<Text> SignedTabLabelList;
	public List<Text> SignedTabCountList;

	public RawImage CollectibleIcon;
	public GameObject LockedConditionIcon;

	public Text DisplayedConditionLabel;

	public Text GetMoreButtonLabel;

	private AbstractCollectible mCollectibleTemplate;
	private Collectible mCollectible;
	private RData mPreviewRData;
	private RData mMintSparkleRData;
	private RData mSignedIconRData;
	/// <summary>
	/// Incremented by each SetIcon call. A load callback applies its icon only if the id it
	/// captured still matches, so an older, slower load cannot overwrite a newer choice.
	/// </summary>
	private int mIconRequestId;

	private void Start()
	{
		var usedLocalization = EUiStringId.GetString(EUiStringId.Collectible_Condition_Used);
		UsedTabLabelList.ForEach(label => label.text = usedLocalization);

		var mintLocalization = EUiStringId.GetString(EUiStringId.Collectible_Condition_Mint);
		MintTabLabelList.ForEach(label => label.text = mintLocalization);

		var signedLocalization = EUiStringId.GetString(EUiStringId.Collectible_Condition_Signed);
		SignedTabLabelList.ForEach(label => label.text = signedLocalization);

		if (GetMoreButtonLabel != null)
		{
			GetMoreButtonLabel.text = EUiStringId.GetString(EUiStringId.Superfans_Details_Button_Get_Resource);
		}
	}


	private void OnDestroy()
	{
		if (mPreviewRData == null)
		{
			return;
		}

		Resources.UnloadAsset(mPreviewRData.target);
		mPreviewRData.Dispose();
	}

	public void ShowCollectible(AbstractCollectible aCollectibleTemplate, ECollectibleCondition aCondition = ECollectibleCondition.None, bool forceCodition = false)
	{
		if (mPreviewRData != null)
		{
			mPreviewRData.Dispose();
		}

		mCollectibleTemplate = aCollectibleTemplate;
		// Null when the player has not unlocked this collectible; ShowTab and SetCountPerCondition
		// then treat every count as zero.
		mCollectible = MonoSingleton<CollectibleModule>.Instance.GetUnlockedCollectible(mCollectibleTemplate.referenceId);
		mPreviewRData = MonoSingleton<ResourceModule>.Instance.Collectible.GetPreviewRData(mCollectibleTemplate);

		SetRarity((ECollectibleRarity)mCollectibleTemplate.rarity);
		CollectableName.text = MonoSingleton<LocalizationDriver>.Instance.GetString(mCollectibleTemplate.nameLocalizationId);
		SetCountPerCondition(mCollectible);
		ShowTab(aCondition, forceCodition);
	}

	/// <summary>
	/// With None and an owned collectible, this picks the highest owned condition by scanning
	/// AmountPerCondition from the top index down, where index i stands for condition i + 1. For
	/// counts [2, 0, 1] the scan stops at index 2 and chooses condition 3; for [0, 0, 0] it stays
	/// None.
	/// </summary>
	public void ShowTab(ECollectibleCondition aCondition, bool forceCodition = false)
	{
		if (mCollectible != null && aCondition == ECollectibleCondition.None)
		{
			for (var i = mCollectible.Data.AmountPerCondition.Count - 1; i >= 0; i--)
			{
				if (mCollectible.Data.AmountPerCondition[i] <= 0)
				{
					continue;
				}

				aCondition = (ECollectibleCondition)(i + 1);
				break;
			}
		}

		// The tab bar follows the requested condition before the ownership check. An unowned
		// condition therefore still shows its tab, while the icon and label below fall back to
		// locked.
		SetConditionTab(aCondition);

		if (!forceCodition)
		{
			// Unless forced, a condition the player owns none of, or any condition when nothing is
			// unlocked, is shown as None, the locked state.
			if (mCollectible == null || (aCondition != ECollectibleCondition.None &&
			                             mCollectible.Data.AmountPerCondition[(int)aCondition - 1] <= 0))
			{
				aCondition = ECollectibleCondition.None;
			}
		}


		SetIcon(aCondition);
		SetCondition(aCondition);
	}

	private void SetRarity(ECollectibleRarity aRarity)
	{
		var localizationId = EUiStringId.Superfans_Quality_Common;
		switch (aRarity)
		{
			case ECollectibleRarity.Rare:
				localizationId = EUiStringId.Superfans_Quality_Rare;
				break;
			case ECollectibleRarity.Legendary:
				localizationId = EUiStringId.Superfans_Quality_Legendary;
				break;
		}
		RarityLabel.text = EUiStringId.GetString(localizationId);
	}

	/// <summary>
	/// Conditions at or below Used select the Used bar, Mint selects the Mint bar, and Signed or
	/// above selects the Signed bar; each bar is optional.
	/// </summary>
	private void SetConditionTab(ECollectibleCondition aCondition)
	{
		if (UsedTabBar != null)
		{
			UsedTabBar.SetActive(aCondition <= ECollectibleCondition.Used);
		}

		if (MintTabBar != null)
		{
			MintTabBar.SetActive(aCondition == ECollectibleCondition.Mint);
		}

		if (SignedTabBar != null)
		{
			SignedTabBar.SetActive(aCondition >= ECollectibleCondition.Signed);
		}
	}

	/// <summary>
	/// Indices 0, 1 and 2 are read as Used, Mint and Signed; with no unlocked collectible every
	/// label shows 0.
	/// </summary>
	private void SetCountPerCondition(Collectible aCollectible)
	{
		var usedCount = 0;
		var mintCount = 0;
		var signedCount = 0;

		if (aCollectible != null)
		{
			usedCount = aCollectible.Data.AmountPerCondition[0];
			mintCount = aCollectible.Data.AmountPerCondition[1];
			signedCount = aCollectible.Data.AmountPerCondition[2];
		}

		UsedTabCountList.ForEach(label => label.text = LocalizationUtil.Format(usedCount));
		MintTabCountList.ForEach(label => label.text = LocalizationUtil.Format(mintCount));
		SignedTabCountList.ForEach(label => label.text = LocalizationUtil.Format(signedCount));
	}

	/// <summary>
	/// The overlay handles are fetched once and kept for later calls. The icon is applied in two
	/// steps: first the preview image, then the overlay asset for the condition. Each step waits in
	/// a coroutine only if its asset is not loaded yet.
	/// </summary>
	private void SetIcon(ECollectibleCondition aCondition)
	{
		if (mMintSparkleRData == null)
		{
			mMintSparkleRData = MonoSingleton<ResourceModule>.Instance.Collectible.GetMintSparkleVfxRData();
		}

		if (mSignedIconRData == null)
		{
			mSignedIconRData = MonoSingleton<ResourceModule>.Instance.Collectible.GetSignedIconRData();
		}

		RData conditionRData = null;
		var requestId = ++mIconRequestId;

		System.Action setIconTexture = delegate ()
		{
			if (requestId != mIconRequestId)
			{
				return;
			}

			CollectibleIcon.texture = (Texture2D)mPreviewRData.target;

			// Removes the first child of the icon, where an earlier Mint sparkle or Signed overlay
			// was parented. Resetting the material and colour keeps the previous condition's look
			// from carrying over.
			if (CollectibleIcon.transform.childCount > 0)
			{
				CollectibleIcon.transform.GetChild(0).gameObject.Destroy();
			}

			CollectibleIcon.material = null;
			CollectibleIcon.color = Color.white;

			switch (aCondition)
			{
				case ECollectibleCondition.Used:
					var material = MonoSingleton<ResourceModule>.Instance.Collectible.GetUsedMaterial(CollectibleIcon
						.texture);
					CollectibleIcon.material = material;
					break;
				case ECollectibleCondition.Mint:
					var sparkleInstance = (GameObject)Instantiate((GameObject)mMintSparkleRData.target);
					sparkleInstance.transform.SetParent(CollectibleIcon.transform, false);
					break;
				case ECollectibleCondition.Signed:
					var signedIconInstance = (GameObject)Instantiate((GameObject)mSignedIconRData.target);
					signedIconInstance.transform.SetParent(CollectibleIcon.transform, false);
					break;
				// None, or any other value, draws the image as a black silhouette.
				default:
					CollectibleIcon.color = Color.black;
					break;
			}
		};

		System.Action tryLoadNextCondition = delegate ()
		{
			// Used needs only a material and None needs nothing, so both leave conditionRData null
			// and apply the icon at once.
			switch (aCondition)
			{
				case ECollectibleCondition.Used:
					conditionRData = null;
					break;
				case ECollectibleCondition.Mint:
					conditionRData = mMintSparkleRData;
					break;
				case ECollectibleCondition.Signed:
					conditionRData = mSignedIconRData;
					break;
			}

			if (conditionRData == null || conditionRData.IsLoaded)
			{
				setIconTexture();
			}
			else
			{
				StartCoroutine(LoadRData(conditionRData, setIconTexture));
			}
		};

		if (mPreviewRData.IsLoaded)
		{
			tryLoadNextCondition();
		}
		else
		{
			StartCoroutine(LoadRData(mPreviewRData, tryLoadNextCondition));
		}

		if (LockedConditionIcon != null)
		{
			LockedConditionIcon.SetActive(aCondition == ECollectibleCondition.None);
		}
	}

	/// <summary>
	/// The coroutine runs on this component, so the callback never fires if the object is destroyed
	/// or deactivated before the load completes.
	/// </summary>
	private static IEnumerator LoadRData(RData aRData, System.Action aCallback)
	{
		yield return aRData.Load();
		aCallback();
	}

	private void SetCondition(ECollectibleCondition aCondition)
	{
		var localizationId = EUiStringId.Collectible_Condition_Locked;
		switch (aCondition)
		{
			case ECollectibleCondition.Used:
				localizationId = EUiStringId.Collectible_Condition_Used;
				break;
			case ECollectibleCondition.Mint:
				localizationId = EUiStringId.Collectible_Condition_Mint;
				break;
			case ECollectibleCondition.Signed:
				localizationId = EUiStringId.Collectible_Condition_Signed;
				break;
		}
		DisplayedConditionLabel.text = EUiStringId.GetString(localizationId);
		DisplayedConditionLabel.color = aCondition.ToColor();
	}
}
