/*
 * Shows one reward type that arrives in several batches. A centre object grows from
 * InitialCenterRewardScale toward FinalCenterRewardScale as batches come in, and a label shows the
 * running total. Reset must run first for each reward: it stores the expected batch count, zeroes
 * the counters, takes the centre object and anchor from Configuration, and places the particle
 * system. AddBatch is called once per batch. GiveRewardToUser then flies the object to its anchor
 * and bursts particles there. The particle system is built on the first Reset and reused after
 * that.
 */
using DG.Tweening;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class ConBagMultipleRewardsTarget : MonoBehaviour
{
    #region Inspector

    public ConBagPopupConfiguration Configuration;
    public Text QuantityLabel;
    public RData FinalAnchorVfxRData;
    public float InitialCenterRewardScale;
    public float FinalCenterRewardScale;
    public float FlyToAnchorDuration;
    public float FinalAnchorRewardScale;
    public int FinalAnchorVfxEmission;

    #endregion
    
    /// <summary>
    /// Set by the latest Reset; AddBatch and GiveRewardToUser both act on these.
    /// </summary>
    private GameObject mCurrentGameObject;
    private Transform mCurrentTarget;
    private ParticleSystem mFinalAnchorVfx;
    private int mCumulativeQuantity;
    /// <summary>
    /// mTotalItems is the batch count given to Reset and mReceivedItems counts AddBatch calls;
    /// their ratio sets the centre scale.
    /// </summary>
    private int mTotalItems;
    private int mReceivedItems;

    public void Reset(ERewardType aRewardType, int aRewardBatchesCount)
    {
        mTotalItems = aRewardBatchesCount;
        mReceivedItems = 0;
        mCumulativeQuantity = 0;
        UpdateQuantityLabel();
        
        PrepareCentralReward(aRewardType);
        CreateFinalAnchorVfx();
    }

    private void PrepareCentralReward(ERewardType aRewardType)
    {
        ConBagPopupRewardData currentRewardData = Configuration.GetRewardDetails(aRewardType);
        mCurrentGameObject = currentRewardData.CenterGameObject;
        mCurrentTarget = currentRewardData.FinalAnchorPoint;
        // The centre object starts hidden at zero scale, and the first AddBatch gives it a real
        // size.
        mCurrentGameObject.transform.localScale = Vector3.zero;
        QuantityLabel.transform.localScale = Vector3.zero;

        QuantityLabel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
    }

    private void CreateFinalAnchorVfx()
    {
        // On later resets the existing system is only moved, so there is never more than one
        // instance under this transform.
        if (mFinalAnchorVfx != null)
        {
            mFinalAnchorVfx.transform.position = mCurrentGameObject.transform.position;
            return;
        }
        
        // A new system is not positioned here; AddBatch moves it to the centre before each emit.
        GameObject finalAnchorVfxGameObject = (FinalAnchorVfxRData.target as GameObject).Instantiate();
        finalAnchorVfxGameObject.transform.SetParent(transform, false);
        mFinalAnchorVfx = finalAnchorVfxGameObject.GetComponent<ParticleSystem>();
    }

    public void AddBatch(int aRewardBatchQuantity)
    {
        mCurrentGameObject.gameObject.SetActive(true);

        mCumulativeQuantity += aRewardBatchQuantity;
        mReceivedItems++;
        
        // Example: 4 batches, initial 0.5 and final 1.5. After the second batch the percentage is
        // 0.5, the delta is 0.5 and the scale is 1.0. After the fourth batch the scale is 1.5.
        float currentPercentage = (float)mReceivedItems / mTotalItems;
        float deltaScale = (FinalCenterRewardScale - InitialCenterRewardScale) * currentPercentage;
        mCurrentGameObject.transform.localScale = Vector3.one * (InitialCenterRewardScale + deltaScale);
        // One particle is emitted at the centre for each batch.
        mFinalAnchorVfx.transform.position = mCurrentGameObject.transform.position;
        mFinalAnchorVfx.Emit(1);
        ConManAudioManager.Instance.PlaySFX("sfx_inGame_tapConBag", 0.9f, 0f, 0f);
        
        UpdateQuantityLabel();
    }

    private void UpdateQuantityLabel()
    {
        QuantityLabel.text = LocalizationUtil.Format(mCumulativeQuantity);
    }

    public void GiveRewardToUser()
    {
        QuantityLabel.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCirc);
        
        // Copies in locals let the completion callback act on this reward even if a later Reset
        // replaces the fields before the tween ends.
        GameObject currentObject = mCurrentGameObject;
        Transform currentTarget = mCurrentTarget;
        
        Sequence sequence = DOTween.Sequence();

        // A jump power of -0.5 with one jump bends the path downward. The joined scale tween runs
        // over the same FlyToAnchorDuration.
        sequence.Append(mCurrentGameObject.transform.DOJump(mCurrentTarget.position, -0.5f, 1, FlyToAnchorDuration));
        sequence.Join(mCurrentGameObject.transform.DOScale(Vector3.one * FinalAnchorRewardScale, FlyToAnchorDuration));
        sequence.OnComplete(() =>
        {
            ConManAudioManager.Instance.PlaySFX("sfx_inGame_conBag_subTotalUpdate", 0.9f, 0f, 0f);
            currentObject.gameObject.SetActive(false);

            // Leaves the object at zero scale, the same state PrepareCentralReward starts from.
            currentObject.transform.localScale = Vector3.zero;
            mFinalAnchorVfx.transform.position = currentTarget.position;
            mFinalAnchorVfx.gameObject.SetActive(true);
            mFinalAnchorVfx.Emit(FinalAnchorVfxEmission);
        });
    }
}
