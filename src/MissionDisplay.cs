/*
 * Shows one tracked mission in a numbered slot: its title, progress bar and count, reward icon and
 * amount, and, once the mission is complete, a claim panel. Initialize stores the slot index and
 * the mission, hooks up both buttons and draws all content. ChangeMission and SkipMission release
 * the reward icon, swap in the new mission and fire an animator trigger. After 0.3 seconds
 * OnAnimationDone redraws the slot, and mIsInTransition blocks skip presses until then. Button
 * presses reach subscribers as the slot index, not as the mission.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Allalor.ConMan.Tutorial;

public class MissionDisplay : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// For example, a progress of 3 with an objective of 10 shows "3/10".
    /// </summary>
    private const string ProgressLabelFormat = "{0}/{1}";
    private const string SkipMissionAnimationTrigger = "IsCanceled";
    private const string CompleteMissionAnimationTrigger = "IsCompleted";
    /// <summary>
    /// This is a fixed delay before OnAnimationDone runs. It is not read from the animator clips.
    /// </summary>
    private const float AnimationsDuration = .3f;
    #endregion

    #region Exposed members
    public Animator DisplayAnimator;
    public ButtonIgloo SkipButton;
    public Text MissionLabel;
    public SliderIgloo ProgressSlider;
    public Text ProgressLabel;
    public GameObject RewardIconContainer;
    public Text RewardLabel;
    public ButtonIgloo CompletionButton;
    public GameObject CompletedRewardIconContainer;
    public Text CompletionLabel;
    public Text CompletionRewardLabel;
    public GameObject JerryMissionIndicator;
    #endregion

    #region Helpers
    private int mMissionIndex;
    private AbstractMission mTrackedMission;
    private GameObject mRewardIcon;
    /// <summary>
    /// Set by ChangeMission and SkipMission and cleared in OnAnimationDone. Only
    /// OnSkipButtonPressed checks it.
    /// </summary>
    private bool mIsInTransition;
    #endregion

    #region Delegates
    private Action<int> mSkipButtonPressedHandler;
    private Action<int> mClaimRewardButtonPressedHandler;
    #endregion

    #region MonoBehaviour methods
    protected void OnDestroy()
    {
        #region Pooled objects
        // The icon is handed back through RewardUtil rather than destroyed along with this object.
        if (mRewardIcon != null)
        {
            RewardUtil.ReleaseRewardIcon(mRewardIcon);
            mRewardIcon = null;
        }
        #endregion

        #region Delegates
        mSkipButtonPressedHandler = null;
        mClaimRewardButtonPressedHandler = null;
        SkipButton.onClick.RemoveListener(OnSkipButtonPressed);
        CompletionButton.onClick.RemoveListener(OnClaimRewardButtonPressed);
        #endregion
    }
    #endregion
    #region Public members
    /// <summary>
    /// The custom accessors keep subscribers in a private delegate, so this class invokes them
    /// itself and passes mMissionIndex.
    /// </summary>
    public event Action<int> SkipButtonPressed
    {
        add { mSkipButtonPressedHandler += value; }

        remove { mSkipButtonPressedHandler -= value; }
    }

    public event Action<int> ClaimRewardButtonPressed
    {
        add { mClaimRewardButtonPressedHandler += value; }

        remove { mClaimRewardButtonPressedHandler -= value; }
    }

    public void Initialize(int aIndex, AbstractMission aTrackedMission)
    {
        mMissionIndex = aIndex;
        mTrackedMission = aTrackedMission;

        // These listeners are removed in OnDestroy.
        SkipButton.onClick.AddListener(OnSkipButtonPressed);
        CompletionButton.onClick.AddListener(OnClaimRewardButtonPressed);
        RefreshStaticContent();
        RefreshDynamicContent();
    }

	public void RefreshStaticContent()
	{
		var title = LocalizationDriver.Instance.GetStringOrElse(mTrackedMission.TitleLocalizationId);
		// "[x]" in the localized title becomes the objective count. For example, "Do [x] things"
		// with 5 becomes "Do 5 things".
		MissionLabel.text = title.Replace("[x]", mTrackedMission.ObjectiveCount.ToString());
		
		// These three reward types show only an icon. All other types also show the quantity.
		switch (mTrackedMission.CompletionRewardData.Type)
		{
			case ERewardType.SuperfanButton:
			case ERewardType.ConBag:
			case ERewardType.GoldenConBag:
				RewardLabel.gameObject.SetActive(false);
				break;
			default:
				RewardLabel.text = LocalizationUtil.Format(mTrackedMission.CompletionRewardData.Quantity);
				RewardLabel.gameObject.SetActive(true);
				break;
		}
		
		// This method does not release an existing icon. ChangeMission and SkipMission release it
		// before OnAnimationDone calls this method again.
		mRewardIcon = RewardUtil.GetRewardIcon(mTrackedMission.CompletionRewardData.Type, 0, mTrackedMission.CompletionRewardData.SpecificId);
		mRewardIcon.transform.SetParent(RewardIconContainer.transform, false);

		if (mTrackedMission.CompletionRewardData.Type == ERewardType.SuperfanButton)
		{
			mRewardIcon.transform.localPosition = new Vector3(0, 0, -0.3f);
		}
		
		JerryMissionIndicator.SetActive(mTrackedMission.IsJerryMission);
	}

	public void RefreshDynamicContent()
    {
		if (mTrackedMission.IsCompleted)
		{
			// An active CompletionButton means the completed view has already been built, so this
			// block runs once per completed mission. OnAnimationDone hides the button so the next
			// mission can build it again.
			if (!CompletionButton.gameObject.activeSelf)
			{
				JerryMissionIndicator.SetActive(false);
				// The same icon instance moves into the completed container. Passing false keeps
				// its local position, rotation and scale.
				mRewardIcon.transform.SetParent(CompletedRewardIconContainer.transform, false);
				
				CompletionLabel.text = EUiStringId.GetString(EUiStringId.Missions_Complete);
				switch (mTrackedMission.CompletionRewardData.Type)
				{
					case ERewardType.SuperfanButton:
					case ERewardType.ConBag:
					case ERewardType.GoldenConBag:
						CompletionRewardLabel.gameObject.SetActive(false);
						break;
					default:
						CompletionRewardLabel.text = LocalizationUtil.Format(mTrackedMission.CompletionRewardData.Quantity);
						CompletionRewardLabel.gameObject.SetActive(true);
						break;
				}
				
				CompletionButton.gameObject.SetActive(true);
            }
        }
        else
        {
            // Progress is refreshed only while the mission is incomplete. A completed mission
            // leaves the slider and label as they were last set.
            ProgressSlider.value = mTrackedMission.NormalizedProgress;
            ProgressLabel.text = string.Format(ProgressLabelFormat, mTrackedMission.ProgressCount, mTrackedMission.ObjectiveCount);
            
            RefreshSkipButton();
        }
    }

    public void RefreshSkipButton()
    {
        // Whether skipping is allowed comes from MissionModule for all missions, not from this
        // mission.
        SkipButton.interactable = MissionModule.Instance.IsMissionSkippable;
    }

    public void ChangeMission(AbstractMission aTrackedMission)
    {
        if (mRewardIcon != null)
        {
            RewardUtil.ReleaseRewardIcon(mRewardIcon);
            mRewardIcon = null;
        }

        mIsInTransition = true;
        mTrackedMission = aTrackedMission;
        // Apart from this trigger (completion here, cancel in SkipMission), ChangeMission and
        // SkipMission do the same steps.
        DisplayAnimator.SetTrigger(CompleteMissionAnimationTrigger);

        ApplicationManager.Instance.DelayCall(OnAnimationDone, AnimationsDuration);
    }

    public void SkipMission(AbstractMission aTrackedMission)
    {
        // Unity's overloaded == returns true for a destroyed component, so a call that arrives
        // after the display is destroyed does nothing.
        if (this == null)
        {
            return;
        }
        if (mRewardIcon != null)
        {
            RewardUtil.ReleaseRewardIcon(mRewardIcon);
            mRewardIcon = null;
        }

        mIsInTransition = true;
        mTrackedMission = aTrackedMission;
        DisplayAnimator.SetTrigger(SkipMissionAnimationTrigger);

        ApplicationManager.Instance.DelayCall(OnAnimationDone, AnimationsDuration);
    }
    #endregion
    #region Helpers
    private void OnAnimationDone()
    {
	    // The delayed call can fire after this object has been destroyed. A destroyed
	    // CompletionButton then compares equal to null, and nothing is redrawn.
	    if (CompletionButton == null)
	    {
		    return;
	    }
        CompletionButton.gameObject.SetActive(false);
        mIsInTransition = false;
        RefreshStaticContent();
        RefreshDynamicContent();
    }

    private void OnSkipButtonPressed()
    {
        if (mIsInTransition)
        {
            return;
        }

        // While the missions tutorial is active, only slot 0 can be skipped.
        if (TutorialModule.Instance.IsTutorialActive(ETutorial.Tutorial6Missions) && mMissionIndex != 0)
        {
            return;
        }

        if (mSkipButtonPressedHandler != null)
        {
            mSkipButtonPressedHandler(mMissionIndex);
        }
    }

    private void OnClaimRewardButtonPressed()
    {
        // Claim presses are not gated by mIsInTransition or by the tutorial.
        if (mClaimRewardButtonPressedHandler != null)
        {
            mClaimRewardButtonPressedHandler(mMissionIndex);
        }
    }
    #endregion
}
