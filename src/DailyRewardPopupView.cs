/*
 * Shows the daily reward popup: a progress bar with one reward bag per configured day, a large
 * preview of today's reward, and either a countdown or a collect button. OnModelReady reads the
 * reward interval, the day count and the consecutive days played. It then starts a coroutine that
 * loads the reward prefabs, builds the bags, and finally calls RefreshReadyness and then
 * RefreshProgress. While the reward is not ready, a coroutine updates the timer once per second
 * and switches the popup to its ready state when time runs out.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopupView : BasePopupView
{
    [SerializeField] RData[] m_ProgressBarRewardTypesRData;
    [SerializeField] RData[] m_ProgressBarRewardTypesLargeRData;
    [SerializeField] ButtonIgloo m_CloseButton;
    [SerializeField] Text m_TitleText;
    [SerializeField] Text m_HeaderText;
    [SerializeField] Text m_CollectButtonText;
    [SerializeField] Text m_ReadynessLabel;
    [SerializeField] Text m_ReadynessTimerText;
    [SerializeField] GameObject m_ReadynessTimerContainer;
    [SerializeField] ButtonIgloo m_CollectButton;
    [SerializeField] GameObject m_NextRewardPreviewContainer;
    [SerializeField] SliderIgloo m_ProgressBar;
    [SerializeField] GameObject m_Locked;
    /// <summary>
    /// Fraction of the bar that is filled, from 0 to 1. OnModelReady sets it to days played divided
    /// by mMaxProgress, and Progress turns it back into a bag index.
    /// </summary>
    [SerializeField, Range(0f, 1f)] float m_Progress;

    double mRewardTimeSpan;

    int mDaysForBigReward;

    /// <summary>
    /// Index of the last bag, one less than the day count; it is also the bar's maxValue.
    /// </summary>
    int mMaxProgress;

    readonly WaitForSeconds mWaitForSecond = new WaitForSeconds(1f);

    /// <summary>
    /// Computed once in OnModelReady, so RemainingTime keeps counting toward the same moment while
    /// the popup is open.
    /// </summary>
    double mRewardReadyDate;

    bool mIsReady;

    byte mProgress;

    ProgressBarConBag[] mProgressBarConBagList;

    Coroutine mUpdateReadynessCoroutine;

    private double RewardReadyDate
    {
        get
        {
            return MonoSingleton<RewardModule>.Instance.LastDailyRewardTimestamp + mRewardTimeSpan;
        }
    }

    private double RemainingTime
    {
        get { return MonoSingleton<TimeModule>.Instance.GetTimestampDifference(mRewardReadyDate); }
    }

    private bool IsReady
    {
        get { return RemainingTime <= 0.0f; }
    }

    private byte Progress
    {
        // Rounds the fraction to a bag index and clamps it to 0..mMaxProgress. With 5 daily
        // rewards, mMaxProgress is 4: 2 days played gives 0.5 and index 2, while 7 days gives
        // 1.75, rounds to 7 and is clamped to 4.
        get { return (byte)Mathf.Clamp(Mathf.RoundToInt(m_Progress * mMaxProgress), 0, mMaxProgress); }
    }

    protected override void Destroy()
    {
    }

    private DailyRewardPopupController Controller
    {
        get { return (DailyRewardPopupController)mController; }
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
        mRewardTimeSpan = MonoSingleton<RewardModule>.Instance.TimeBetweenDailyRewards;
        mDaysForBigReward = Controller.Data.RewardConfiguration.DailyRewards.Count;
        mMaxProgress = mDaysForBigReward - 1;

        m_ProgressBar.maxValue = mMaxProgress;

        mRewardReadyDate = RewardReadyDate;

        // The cast to float keeps this from being an integer division.
        m_Progress = (float)MonoSingleton<RewardModule>.Instance.ContinuousDaysPlayed / mMaxProgress;

        StartCoroutine(GenerateProgressBarConBagList());
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    protected override void Localize()
    {
        m_TitleText.text = EUiStringId.GetString(EUiStringId.Daily_Reward_Title);
        m_CollectButtonText.text = EUiStringId.GetString(EUiStringId.Daily_Reward_Button_Collect);
    }

    protected override void OnStart()
    {
    }

    private IEnumerator GenerateProgressBarConBagList()
    {
        mProgressBarConBagList = new ProgressBarConBag[mDaysForBigReward];

        // Holds one slot per small reward prefab plus a last slot for the large preview of today's
        // reward; a null prefab entry leaves its slot empty.
        var loadList = new Coroutine[m_ProgressBarRewardTypesRData.Length + 1];
        for (int i = 0; i < m_ProgressBarRewardTypesRData.Length; i++)
        {
            if (m_ProgressBarRewardTypesRData[i] == null)
            {
                continue;
            }

            loadList[i] = m_ProgressBarRewardTypesRData[i].Load();
        }

        loadList[loadList.Length - 1] = m_ProgressBarRewardTypesLargeRData[MonoSingleton<RewardModule>.Instance.Configuration.DailyRewards[Progress].type].Load();

        // Waits for every load to finish before any prefab target is instantiated.
        yield return MultiRoutine.StartCoroutines(this, loadList);

        // Right edge of the bar, where the last bag is placed.
        var maxConBagPosition = new Vector3(((RectTransform)m_ProgressBar.transform).rect.width, 0.0f);
        var rdata = m_ProgressBarRewardTypesLargeRData[MonoSingleton<RewardModule>.Instance.Configuration.DailyRewards[Progress].type];
        var go = (GameObject)Instantiate(rdata.target);

        go.transform.SetParent(m_NextRewardPreviewContainer.transform, false);
        ((RectTransform)go.transform).anchoredPosition = Vector3.zero;

        for (int i = 0, endi = mDaysForBigReward; i < endi; i++)
        {
            rdata = m_ProgressBarRewardTypesRData[MonoSingleton<RewardModule>.Instance.Configuration.DailyRewards[i].type];
            go = (GameObject)Instantiate(rdata.target);

            // Bags are spread evenly from the left edge to maxConBagPosition; with 5 days and a
            // 400-wide bar they sit at x 0, 100, 200, 300 and 400.
            go.transform.SetParent(m_ProgressBar.transform, false);
            ((RectTransform)go.transform).anchoredPosition = Vector3.Lerp(Vector3.zero, maxConBagPosition, (float)i / mMaxProgress);

            mProgressBarConBagList[i] = go.GetComponent<ProgressBarConBag>();
            var amount = NCalcUtil.Evaluate(MonoSingleton<RewardModule>.Instance.Configuration.DailyRewards[i].quantityFormula, 0);

            mProgressBarConBagList[i].SetAmount(amount);
            mProgressBarConBagList[i].SetDay(i, mDaysForBigReward);
        }

        // Both refreshes run only after the bag list is filled, because RefreshProgress indexes
        // into it.
        RefreshReadyness();
        RefreshProgress();
    }

    private void RefreshReadyness()
    {
        // Stops any running countdown so that only one UpdateReadyness coroutine is ticking.
        if (mUpdateReadynessCoroutine != null)
        {
            StopCoroutine(mUpdateReadynessCoroutine);
        }

        mIsReady = IsReady;

        m_ReadynessLabel.text = !mIsReady
            ? EUiStringId.GetString(EUiStringId.Daily_Reward_Not_Ready_Text)
            : EUiStringId.GetString(EUiStringId.Daily_Reward_Ready_Text);
        m_HeaderText.text = (Progress >= mMaxProgress) ? EUiStringId.GetString(EUiStringId.Daily_Reward_Header2) : EUiStringId.GetString(EUiStringId.Daily_Reward_Header1);

        m_ReadynessTimerContainer.SetActive(!mIsReady);
        m_CollectButton.gameObject.SetActive(mIsReady);
        m_Locked.SetActive(!mIsReady);

        if (mIsReady)
        {
            return;
        }

        mUpdateReadynessCoroutine = StartCoroutine(UpdateReadyness());
    }

    private IEnumerator UpdateReadyness()
    {
        // Polls once per second; RemainingTime is divided by 1000 before it is formatted.
        while (!mIsReady)
        {
            m_ReadynessTimerText.text = TimeFormatUtil.FormatTimeFromValue(RemainingTime / 1000);
            yield return mWaitForSecond;
            mIsReady = IsReady;
        }

        // Sets the ready layout with a fixed label, then runs RefreshProgress again so the current
        // bag becomes Ready.
        m_ReadynessLabel.text = "Today's Prize:";
        m_ReadynessTimerContainer.SetActive(false);
        m_CollectButton.gameObject.SetActive(true);

        RefreshProgress();

        mUpdateReadynessCoroutine = null;
    }

    /// <summary>
    /// When not ready, the bar stops one step before the current bag, and every bag from Progress
    /// onward is Locked. When ready, earlier bags are Unlocked, the current bag is Ready and later
    /// bags are Locked. For example, with Progress 2 of 5 bags: not ready gives bar 1, bags 0-1
    /// Unlocked and bags 2-4 Locked; ready gives bar 2 and bag 2 Ready.
    /// </summary>
    private void RefreshProgress()
    {
        mProgress = Progress;

        if (!mIsReady)
        {
            m_ProgressBar.value = Mathf.Max(mProgress - 1, 0);

            for (int i = 0, endi = mProgressBarConBagList.Length; i < endi; i++)
            {
                mProgressBarConBagList[i].State = i >= mProgress ? ProgressBarConBag.EState.Locked : ProgressBarConBag.EState.Unlocked;
            }

            return;
        }

        m_Locked.SetActive(!mIsReady);
        m_ProgressBar.value = mProgress;

        for (int i = 0, endi = mProgress; i < endi; i++)
        {
            mProgressBarConBagList[i].State = ProgressBarConBag.EState.Unlocked;
        }

        // Progress is clamped to mMaxProgress, the last index, so this index stays inside the
        // list.
        mProgressBarConBagList[mProgress].State = ProgressBarConBag.EState.Ready;

        for (int i = mProgress + 1, endi = mProgressBarConBagList.Length; i < endi; i++)
        {
            mProgressBarConBagList[i].State = ProgressBarConBag.EState.Locked;
        }
    }

    protected override void RegisterEvents()
    {
        m_CloseButton.onClick.AddListener(Controller.OnCloseButtonClicked);
        m_CollectButton.onClick.AddListener(Controller.OnCollectButtonClicked);
    }

    protected override void UnregisterEvents()
    {
        m_CloseButton.onClick.RemoveListener(Controller.OnCloseButtonClicked);
        m_CollectButton.onClick.RemoveListener(Controller.OnCollectButtonClicked);
    }
}
