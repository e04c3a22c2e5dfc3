/*
 * Shows rarity, name, a condition label and a condition-styled icon for one collectible, at the
 * condition the caller passes in. There are no tabs or counts, and the condition is displayed as
 * given whether or not the player owns it. ShowCollectible fetches the unlocked copy and the
 * preview handle. SetIcon then chains loads of the preview and of the overlay asset before styling
 * the icon. The text fields and the lock marker are optional, but the icon field must be set.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.collectible.type;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class CollectibleImageLoader : MonoBehaviour
{
    public Text RarityLabel;
    public Text CollectableName;
    public RawImage CollectibleIcon;
    public GameObject LockedConditionIcon;
    public Text DisplayedConditionLabel;

    private AbstractCollectible mCollectibleTemplate;
    private Collectible mCollectible;
    private RData mPreviewRData;
    private RData mMintSparkleRData;
    private RData mSignedIconRData;

    /// <summary>
    /// Unloads and disposes the preview handle if one was ever fetched.
    /// </summary>
    private void OnDestroy()
    {
        if (mPreviewRData == null)
        {
            return;
        }

        Resources.UnloadAsset(mPreviewRData.target);
        mPreviewRData.Dispose();
    }

    public void ShowCollectible(AbstractCollectible aCollectibleTemplate,
        ECollectibleCondition aCondition = ECollectibleCondition.None)
    {
        // Frees the previous handle so the same loader can show another collectible.
        if (mPreviewRData != null)
        {
            mPreviewRData.Dispose();
        }

        mCollectibleTemplate = aCollectibleTemplate;
        mCollectible = MonoSingleton<CollectibleModule>.Instance
            .GetUnlockedCollectible(mCollectibleTemplate.referenceId);
        mPreviewRData = MonoSingleton<ResourceModule>.Instance.Collectible.GetPreviewRData(mCollectibleTemplate);

        SetRarity((ECollectibleRarity) mCollectibleTemplate.rarity);

        if (CollectableName != null)
        {
            CollectableName.text =
                MonoSingleton<LocalizationDriver>.Instance.GetString(mCollectibleTemplate.nameLocalizationId);
        }

        // None draws the locked look and the Locked label.
        SetIcon(aCondition);
        SetCondition(aCondition);
    }

    private void SetRarity(ECollectibleRarity aRarity)
    {
        // Rare and Legendary get their own names; every other rarity reads Common.
        if (RarityLabel == null)
        {
            return;
        }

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
    /// Loads the preview first, then the Mint or Signed overlay when needed, and only then styles
    /// the icon; Used and None skip the second load. Each call's callbacks capture and apply that
    /// call's condition when they finish.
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

        System.Action setIconTexture = delegate ()
        {
            CollectibleIcon.texture = (Texture2D) mPreviewRData.target;

            // Clears the first attached overlay and the old material and colour before applying
            // the new condition.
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
                    var sparkleInstance = (GameObject) Instantiate((GameObject) mMintSparkleRData.target);
                    sparkleInstance.transform.SetParent(CollectibleIcon.transform, false);
                    break;
                case ECollectibleCondition.Signed:
                    var signedIconInstance = (GameObject) Instantiate((GameObject) mSignedIconRData.target);
                    signedIconInstance.transform.SetParent(CollectibleIcon.transform, false);
                    break;
                default:
                    // None, or any unknown value, gives a black silhouette.
                    CollectibleIcon.color = Color.black;
                    break;
            }
        };

        System.Action tryLoadNextCondition = delegate ()
        {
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

        // The lock marker switches right away, without waiting for the loads above.
        if (LockedConditionIcon != null)
        {
            LockedConditionIcon.SetActive(aCondition == ECollectibleCondition.None);
        }
    }

    /// <summary>
    /// The callback never runs if the object is destroyed or deactivated mid-load.
    /// </summary>
    private static IEnumerator LoadRData(RData aRData, System.Action aCallback)
    {
        yield return aRData.Load();
        aCallback();
    }

    /// <summary>
    /// None and any unknown condition show the Locked text, coloured by ToColor.
    /// </summary>
    private void SetCondition(ECollectibleCondition aCondition)
    {
        if (DisplayedConditionLabel == null)
        {
            return;
        }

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
