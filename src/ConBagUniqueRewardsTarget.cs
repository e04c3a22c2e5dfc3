/*
 * Shows one reward at a time. Reset picks the centre object and anchor for the reward type, fills
 * it with a superfan button or a cached texture, places the particle system and grows the light
 * rays. Collect pops the object in and slides it across. GiveRewardToUser flies it to the anchor,
 * bursts particles there and clears what was shown. The SetCached setters must supply the icon
 * dictionaries and overlay prefabs before Reset handles booth or collectible rewards, because
 * those lookups index the dictionaries directly.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class ConBagUniqueRewardsTarget : MonoBehaviour
{
    #region Inspector

    public ConBagPopupConfiguration Configuration;
    public GameObject LightRaysGameObject;
    public RData FinalAnchorVfxRData;
    public float CentralRewardOffsetX;
    public float CentralRewardScaleDuration;
    public float LightRaysScaleDuration;
    public float FlyToAnchorDuration;
    public float FinalAnchorRewardScale;
    public int FinalAnchorVfxEmission;

    #endregion
    
    private GameObject mCurrentGameObject;
    private Transform mCurrentTarget;
    /// <summary>
    /// Recorded only when the particle system is first created. Collect uses it as the base
    /// position for every later reward.
    /// </summary>
    private Vector3 mOriginalPosition;
    private ParticleSystem mFinalAnchorVfx;
    private SuperfanButtonDisplayer mSuperfanButtonDisplayer;
    private RawImage mRawImage;
    /// <summary>
    /// Keyed by the reward's SpecificId.
    /// </summary>
    private Dictionary<int, RData> mCachedBoothIcons;
    private Dictionary<int, RData> mCachedCollectibleIconDictionary;
    private RData mCachedCollectibleMintSparkle;
    private RData mCachedCollectibleSignedIcon;
    
    public void SetCachedBoothIcons(Dictionary<int, RData> aCachedBoothIcons)
    {
        mCachedBoothIcons = aCachedBoothIcons;
    }

    public void SetCachedCollectibleIcon(Dictionary<int, RData> aCachedCollectibleIcon)
    {
        mCachedCollectibleIconDictionary = aCachedCollectibleIcon;
    }

    public void SetCachedCollectibleMintSparkle(RData aCachedCollectibleMintSparkle)
    {
        mCachedCollectibleMintSparkle = aCachedCollectibleMintSparkle;
    }

    public void SetCachedCollectibleSignedIcon(RData aCachedCollectibleSignedIcon)
    {
        mCachedCollectibleSignedIcon = aCachedCollectibleSignedIcon;
    }

    public void Reset(RewardData aRewardData)
    {
        PrepareCentralReward(aRewardData);
        CreateFinalAnchorVfx();
        LightRaysGameObject.transform.localScale = Vector3.zero;
        LightRaysGameObject.SetActive(true);
        // The rays grow to scale 100 after a 0.5 second delay.
        LightRaysGameObject.transform.DOScale(Vector3.one * 100, LightRaysScaleDuration).SetDelay(0.5f);
    }

    private void PrepareCentralReward(RewardData aRewardData)
    {
        ConBagPopupRewardData currentRewardData = Configuration.GetRewardDetails(aRewardData.Type);
        mCurrentGameObject = currentRewardData.CenterGameObject;
        mCurrentTarget = currentRewardData.FinalAnchorPoint;
        mCurrentGameObject.transform.localScale = Vector3.zero;

        // Superfan buttons return early, so the child cleanup, the RawImage and the material steps
        // below do not run for them.
        if (aRewardData.Type == ERewardType.SuperfanButton)
        {
            mSuperfanButtonDisplayer = mCurrentGameObject.GetComponent<SuperfanButtonDisplayer>();
            // The id is cast through byte, so only its low 8 bits count. For example, 258 becomes
            // 2.
            mSuperfanButtonDisplayer.LoadButton((ESuperfan) (byte) aRewardData.SpecificId, 200);
            
            return;
        }
        
        // Removes an overlay (sparkle or signed icon) that a previous collectible added as the
        // first child.
        if (mCurrentGameObject.transform.childCount > 0)
        {
            mCurrentGameObject.transform.GetChild(0).gameObject.Destroy();
        }

        mRawImage = mCurrentGameObject.GetComponent<RawImage>();
        // The material is cleared so one set for an earlier collectible does not carry over; only
        // the default condition branch sets it again.
        mRawImage.material = null;

        switch (aRewardData.Type)
        {
            case ERewardType.Decoration:
            case ERewardType.ThemeBooth:
            {
                mRawImage.texture = GetNextBoothIcon(aRewardData.SpecificId);
                break;
            }
            
            case ERewardType.Collectible:
            {
                mRawImage.texture = GetNextCollectibleIcon(aRewardData.SpecificId);

                // Mint adds a sparkle prefab and Signed adds a signed icon. Any other condition
                // uses the material ResourceModule returns for this texture.
                switch ((ECollectibleCondition) aRewardData.CustomizationId)
                {
                    case ECollectibleCondition.Mint:
                    {
                        GameObject collectibleMintSparkle = Instantiate((GameObject) mCachedCollectibleMintSparkle.target);
                        collectibleMintSparkle.transform.SetParent(mCurrentGameObject.transform, false);
                        break;
                    }

                    case ECollectibleCondition.Signed:
                    {
                        GameObject collectibleSignedIcon = Instantiate((GameObject) mCachedCollectibleSignedIcon.target);
                        collectibleSignedIcon.transform.SetParent(mCurrentGameObject.transform, false);
                        break;
                    }
                    
                    default:
                    {
                        Material material = MonoSingleton<ResourceModule>.Instance.Collectible.GetUsedMaterial(mRawImage.texture);
                        mRawImage.material = material;

                        break;
                    }
                }
                
                break;
            }
        }
    }

    private void CreateFinalAnchorVfx()
    {
        if (mFinalAnchorVfx != null)
        {
            mFinalAnchorVfx.transform.position = mCurrentGameObject.transform.position;
            return;
        }
        
        GameObject finalAnchorVfxGameObject = (FinalAnchorVfxRData.target as GameObject).Instantiate();
        finalAnchorVfxGameObject.transform.SetParent(transform, false);
        mFinalAnchorVfx = finalAnchorVfxGameObject.GetComponent<ParticleSystem>();
        // This is the only place mOriginalPosition is set.
        mOriginalPosition = mCurrentGameObject.transform.position;
    }

    public void Collect()
    {
        mCurrentGameObject.transform.position = mOriginalPosition;
        mCurrentGameObject.SetActive(true);
        // The object jumps right by CentralRewardOffsetX, then drifts to the mirror point on the
        // left. Example: with an offset of 2 and a duration of 0.5, it moves from x0+2 to x0-2
        // over 2 seconds while scaling up.
        mCurrentGameObject.transform.position = mOriginalPosition + new Vector3(CentralRewardOffsetX, 0, 0);
        mCurrentGameObject.transform.DOScale(Vector3.one, CentralRewardScaleDuration).SetEase(Ease.OutBounce);
        mCurrentGameObject.transform.DOMove(mOriginalPosition + new Vector3(-CentralRewardOffsetX, 0, 0), 1.5f + CentralRewardScaleDuration);
    }

    public void GiveRewardToUser()
    {
        LightRaysGameObject.transform.DOScale(Vector3.zero, LightRaysScaleDuration);
        
        // Locals keep this reward's object and anchor for the callback even if Reset runs again
        // before the tween finishes.
        GameObject currentObject = mCurrentGameObject;
        Transform currentTarget = mCurrentTarget;
        
        Sequence sequence = DOTween.Sequence();

        sequence.Append(mCurrentGameObject.transform.DOJump(mCurrentTarget.position, -0.5f, 1, FlyToAnchorDuration));
        sequence.Join(mCurrentGameObject.transform.DOScale(Vector3.one * FinalAnchorRewardScale, FlyToAnchorDuration));
        sequence.OnComplete(() =>
        {
            ConManAudioManager.Instance.PlaySFX("sfx_inGame_conBag_subTotalUpdate", 0.9f, 0f, 0f);
            currentObject.gameObject.SetActive(false);
            mFinalAnchorVfx.transform.position = currentTarget.position;
            mFinalAnchorVfx.gameObject.SetActive(true);
            mFinalAnchorVfx.Emit(FinalAnchorVfxEmission);

            // After the flight, a superfan displayer is cleaned; otherwise the texture is dropped
            // from the RawImage.
            if (mSuperfanButtonDisplayer != null)
            {
                mSuperfanButtonDisplayer.Clean();
            }

            else if (mRawImage != null)
            {
                mRawImage.texture = null;
            }
        });
    }

    private Texture2D GetNextBoothIcon(int aBoothReferenceIdentifier)
    {
        // Indexes the dictionary directly, so an id with no entry throws KeyNotFoundException. The
        // stored target must be a Texture2D.
        RData boothPreviewData = mCachedBoothIcons[aBoothReferenceIdentifier];
        return (Texture2D) boothPreviewData.target;
    }

    private Texture2D GetNextCollectibleIcon(int aReferenceId)
    {
        RData boothPreviewData = mCachedCollectibleIconDictionary[aReferenceId];
        return (Texture2D) boothPreviewData.target;
    }
}
