/*
 * Fills one level-up reward entry in a UI: SetReward picks an icon for the reward type and writes
 * the quantity label. Most icons come from resource handles that a coroutine loads. A loaded
 * handle is then either assigned as a texture to the RawImage or cloned as a prefab under the icon
 * container. Superfan rewards build an animated movie clip at runtime, and collectibles are handed
 * to the collectible image loader. Because loading runs in coroutines started on this component,
 * icons appear some frames after SetReward returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using allalor.localization.driver.messaging;
using BelmeZa;
using System.Collections.Generic;
using com.garrarel.conman.inventory.superfan.type.rank;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.collectible.type;

public class LevelUpRewardData : MonoBehaviour
{
	public Transform	m_RewardIconContainer;
	public Text			m_Quantitiy;
	public RawImage		RawImage;
	public CollectibleImageLoader	CollectibleImageLoader;

	/// <summary>
	/// Set only for decoration rewards. OnDestroy uses it as the sign that the RawImage shows a
	/// loaded texture.
	/// </summary>
	private Texture2D mLoadedTexture;

	/// <summary>
	/// Only clears the references to the texture; it does not unload or destroy the texture.
	/// </summary>
	private void OnDestroy()
	{
		if(mLoadedTexture != null)
		{
			RawImage.texture = null;
			mLoadedTexture = null;
		}
	}

	public void SetReward(RewardData aReward)
	{
		//Set icon
		SetIcon(aReward.Type, aReward.SpecificId);
		//Set quantity
		SetQuantity(aReward.Type, aReward.Quantity);
	}

	private void SetIcon(ERewardType aRewardType, int aId)
	{
		// Stays null for an unhandled type, so only the error is logged and no icon coroutine
		// starts.
		RData loadedAsset = null;
		
		switch(aRewardType)
		{
		case ERewardType.SoftCurrency:
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardCurrencyIconRData(ECurrencyType.Soft);
			break;
		case ERewardType.HardCurrency:
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardCurrencyIconRData(ECurrencyType.Hard);
			break;
		case ERewardType.StaffSlot:
			// The id is narrowed to a byte before the enum cast, so only its low 8 bits count; for
			// example, 257 becomes 1.
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardStaffIconRData((EStaffs)(byte)aId);
			break;
		case ERewardType.VipSlot:
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardVipSlotIconRData();
			break;
		case ERewardType.SuperfanButton:
			// Returns early because the superfan and collectible paths load and place their own
			// visuals.
			StartCoroutine(LoadAndSetIconSuperfan(aId));
			return;

		case ERewardType.Collectible:
			ShowCollectible(aId);
			return;

		case ERewardType.ThemeBooth:
			// Passes true only when the id is 0; any other id requests the other themed-booth
			// asset.
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardThemedBoothRData(aId == 0);
			break;
		case ERewardType.Decoration:
			var boothTemplateList = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<AbstractBooth>();
			// Matches the reward id against booth template referenceIds; the preview is then
			// fetched by that booth's referenceString.
			AbstractBooth booth = boothTemplateList.Find((x) => { return x.referenceId == aId; });
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Booth.GetBoothPreviewRData(booth.referenceString);
			break;
		case ERewardType.ConBag:
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Ui.GetFairyGuyRewardConBagRData();
			break;
		case ERewardType.GoldenConBag:
			loadedAsset = MonoSingleton<ResourceModule>.Instance.Ui.GetFairyGuyRewardGoldenConBagRData();
			break;
		default:
			Debug.LogError("RewardType not implemented");
			break;
		}
		if (loadedAsset != null)
		{
			StartCoroutine(LoadAndSetIcon(loadedAsset, aRewardType));
		}
	}

	/// <summary>
	/// Waits for the handle to load. Decoration assets are read as textures; every other type is
	/// treated as a prefab and cloned at the container's local origin with unit scale.
	/// </summary>
	IEnumerator LoadAndSetIcon(RData aRData, ERewardType aRewardType)
	{
		yield return aRData.Load();

		if (aRewardType == ERewardType.Decoration)
		{
			mLoadedTexture = aRData.target as Texture2D;
			RawImage.texture = mLoadedTexture;
		}
		else
		{
			GameObject go = (GameObject)GameObject.Instantiate(aRData.target as GameObject);
			go.transform.SetParent(m_RewardIconContainer);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1, 1, 1);
		}
		// Disposed only after the texture is assigned or the prefab is cloned, so the clone
		// outlives the handle.
		aRData.Dispose();
	}

	IEnumerator LoadAndSetIconSuperfan(int aSuperfanId)
	{
		GameObject go = new GameObject("RewardSuperfanAnim_"+((ESuperfan) (byte) aSuperfanId).ToString());
		go.transform.SetParent(m_RewardIconContainer);
		go.transform.localPosition = new Vector3(0,0,-1);
		// Layer 5 is Unity's built-in UI layer. The clip sits at z -1, scaled by 110 in x and y.
		go.transform.localScale = new Vector3(110, 110, 1);
		go.layer = 5;
		RuntimeMovieClip movieClip = go.AddComponent<RuntimeMovieClip>();
		movieClip.updateWhenOffscreen = false; //To avoid slowing down the opening of the popup with many of them
		go.SetActive(true);

		RData movieclipRData = MonoSingleton<ResourceModule>.Instance.Ui.GetSuperFanMovieClipRData();
		yield return movieclipRData.Load();

		Superfan superfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(aSuperfanId);
		MovieClipAsset library = (MovieClipAsset)movieclipRData.target;
		SuperfanRank currRank = superfan.CurrentRank;
		// No rank or index below 2 gives 1, index 2 or 3 gives 2, and 4 or more gives 3. For
		// example, rankIndex 3 picks skin "superfan_<Identifier>_level2".
		int rankLevelToUse = currRank != null && currRank.rankIndex >= 2 ? (currRank.rankIndex >= 4 ? 3 : 2) : 1;

		// The skeleton is chosen by rarity name; the skin index is then looked up in that
		// skeleton's armature.
		byte currentButtonSkeletonID = library.library.skeletons.lookup[MonoSingleton<ResourceModule>.Instance.Ui.GetButtonSkeletonNameByRarity(superfan.Rarity)];
		byte skin = library.library.skeletons.armatures[currentButtonSkeletonID].skinLookup["superfan_"+superfan.Identifier+"_level"+rankLevelToUse];

		movieClip.Init(library.library, currentButtonSkeletonID, skin, 255, 0, false, true, false, float.NaN, -1, true, 0, true, true);
	}

	void ShowCollectible(int aCollectibleId)
	{
		AbstractCollectible collectible;
		// If the id is absent, collectible stays null and is still passed to the loader.
		MonoSingleton<CollectibleModule>.Instance.TemplateById.TryGetValue(aCollectibleId, out collectible);

		CollectibleImageLoader.ShowCollectible(collectible, ECollectibleCondition.Mint);
	}

	void SetQuantity(ERewardType aRewardType, int aQuantity)
	{
		// Shared by all cases; each localized case sets only its stringGuid.
		LocalizationId loc = new LocalizationId() { sectionName = ELocalizationSection.Ui };

		switch(aRewardType)
		{
		case ERewardType.SoftCurrency:
		case ERewardType.HardCurrency:
		case ERewardType.SuperfanButton:
		case ERewardType.ConBag:
		case ERewardType.GoldenConBag:
		case ERewardType.Decoration:
		case ERewardType.Collectible:
			// Count-style rewards show "x " plus the formatted quantity.
			m_Quantitiy.text = "x " + LocalizationUtil.Format(aQuantity);
			break;
		case ERewardType.StaffSlot:
			loc.stringGuid = "UI_CONVENTION_LEVEL_UP_STAFF";
			m_Quantitiy.text = "+ " + LocalizationUtil.Format(aQuantity) + " " + MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(loc);
			break;
		case ERewardType.VipSlot:
			loc.stringGuid = "UI_CONVENTION_LEVEL_UP_VIP_BOOTH";
			m_Quantitiy.text = "+ " + LocalizationUtil.Format(aQuantity) + " " + MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(loc);
			break;
		case ERewardType.ThemeBooth:
			loc.stringGuid = "UI_UNLOCK_THEMED_BOOTHS";
			// Ignores the quantity and shows only the localized text.
			m_Quantitiy.text = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(loc);
			break;
		// Leaves the label text unchanged.
		default:
			break;
		}
	}
}
