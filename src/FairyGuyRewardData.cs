/*
 * Displays one reward as an icon with an "x N" quantity label. SetReward picks an icon source by
 * reward type. Most types resolve an RData from ResourceModule, and LoadAndSetIcon loads it and
 * either puts a texture into RawImage (decorations) or instantiates a prefab under the icon
 * container. Superfan buttons build an animated movie clip instead. Icons load in coroutines, so
 * the quantity text appears before the icon.
 */
using System.Collections;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.inventory;
using com.garrarel.conman.inventory.superfan;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class FairyGuyRewardData: MonoBehaviour {
    public Transform m_RewardIconContainer;

    public Text m_Quantitiy;
    public RawImage RawImage;

    /// <summary>
    /// Holds the decoration texture shown in RawImage; OnDestroy drops both references.
    /// </summary>
    private Texture2D mLoadedTexture;

    private void OnDestroy()
    {
        if (mLoadedTexture != null)
        {
            RawImage.texture = null;
            mLoadedTexture = null;
        }
    }

    public void SetReward(RewardData aReward) {
        SetIcon(aReward.Type, aReward.SpecificId);
        SetQuantity(aReward.Type, aReward.Quantity);
    }

    private void SetIcon(ERewardType aRewardType, int aId) {
        RData rData;

        // Every branch either sets rData or returns; an unknown type only logs an error and leaves
        // the icon empty.
        switch (aRewardType) {
            case ERewardType.ConBag:
                rData = MonoSingleton<ResourceModule>.Instance.Ui.GetFairyGuyRewardConBagRData();
                break;
            case ERewardType.GoldenConBag:
                rData = MonoSingleton<ResourceModule>.Instance.Ui.GetFairyGuyRewardGoldenConBagRData();
                break;
            case ERewardType.Experience:
                rData = MonoSingleton<ResourceModule>.Instance.Ui.GetFairyGuyRewardExperienceRData();
                break;
            case ERewardType.SoftCurrency:
                rData = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardCurrencyIconRData(ECurrencyType.Soft);
                break;
            case ERewardType.HardCurrency:
                rData = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardCurrencyIconRData(ECurrencyType.Hard);
                break;
            case ERewardType.SuperfanButton:
                // Superfan rewards need a skinned animation rather than a single asset, so they
                // use their own coroutine and skip the shared loader.
                StartCoroutine(LoadAndSetIconSuperfan(aId));
                return;
            case ERewardType.Decoration:
                var templateList = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<AbstractBooth>();
                // The reward id is matched against the booth template's referenceId; a missing or
                // disabled template leaves no icon.
                var boothTemplate = templateList.Find(x => x.referenceId == aId);
                if (boothTemplate == null || boothTemplate.enabled == false) return;
                rData = MonoSingleton<ResourceModule>.Instance.Booth.GetBoothPreviewRData(boothTemplate.referenceString);
                break;
            case ERewardType.DamnBigCakeSlice:
                rData = MonoSingleton<ResourceModule>.Instance.Ui.GetFairyGuyRewardDamnBigCakeSliceRData();
                break;
            default:
                Debug.LogError("RewardType not implemented");
                return;
        }

        // A resolver may return null, in which case no icon is loaded.
        if (rData == null) return;
        StartCoroutine(LoadAndSetIcon(rData, aRewardType));
    }

    private IEnumerator LoadAndSetIcon(RData aRData, ERewardType aRewardType) {
        yield return aRData.Load();
        // Decoration previews are textures shown through RawImage; every other type loads a prefab
        // that is cloned under the container at its origin with unit scale.
        if (aRewardType == ERewardType.Decoration)
        {
            mLoadedTexture = aRData.target as Texture2D;
            RawImage.texture = mLoadedTexture;
        }
        else {
            GameObject go = Instantiate(aRData.target as GameObject);
            go.transform.SetParent(m_RewardIconContainer);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // Disposed once the texture or clone has been taken from it.
        aRData.Dispose();
    }

    private IEnumerator LoadAndSetIconSuperfan(int aSuperfanId) {
        // The id is cast to byte and then to ESuperfan only to name the object.
        var go = new GameObject("RewardSuperfanAnim_" + (ESuperfan)(byte)aSuperfanId);
        go.transform.SetParent(m_RewardIconContainer);
        // Position, scale and layer are set before the asset loads, so the object already sits
        // under the container while the coroutine waits.
        go.transform.localPosition = new Vector3(0f, 0f, -1f);
        go.transform.localScale = new Vector3(110f, 110f, 1f);
        go.layer = 5; // User Interface layer
        var movieClip = go.AddComponent<RuntimeMovieClip>();
        movieClip.updateWhenOffscreen = false;
        go.SetActive(true);

        var movieclipRData = MonoSingleton<ResourceModule>.Instance.Ui.GetSuperFanMovieClipRData();
        yield return movieclipRData.Load();

        var superfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(aSuperfanId);
        var library = (MovieClipAsset)movieclipRData.target;
        var superfanrank = superfan.CurrentRank;
        // Skin level comes from the current rank. No rank or rankIndex 0 to 1 gives 1, 2 to 3
        // gives 2, and 4 and up gives 3. For example, rankIndex 3 for identifier X selects skin
        // superfan_X_level2.
        var IdToUse = superfanrank == null || superfanrank.rankIndex < 2 ? 1 : superfanrank.rankIndex < 4 ? 2 : 3;
        // The skeleton is chosen by the superfan's rarity; both this lookup and the skin lookup
        // are by name.
        var skeletonId = library.library.skeletons.lookup[MonoSingleton<ResourceModule>.Instance.Ui.GetButtonSkeletonNameByRarity(superfan.Rarity)];
        var skinId = library.library.skeletons.armatures[skeletonId].skinLookup["superfan_" + superfan.Identifier + "_level" + IdToUse];

        movieClip.Init(library.library, skeletonId, skinId);
    }

    private void SetQuantity(ERewardType aRewardType, int aQuantity) {
        // The quantity is formatted through LocalizationUtil and prefixed with "x ".
        m_Quantitiy.text = "x " + LocalizationUtil.Format(aQuantity);
    }
}
