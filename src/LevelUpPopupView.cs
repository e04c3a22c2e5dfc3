/*
 * Runs the level-up popup. Start caches the safe-zone corner positions, starts a coroutine that
 * shows ten firework effects one after another, and adds a character movie clip to
 * AnimationContainer, playing one of two animations picked at random. SetData chooses between a
 * numbered level display and an alternate title for level 0, and passes the rewards to the reward
 * panel. ClosePopup plays the out animation and starts a routine that waits for that animation to
 * finish. The routine then resumes the convention, restores camera rendering and asks the
 * controller to close. The overridden Destroy stops every coroutine, which halts both the
 * fireworks and a pending close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;

public class LevelUpPopupView : BasePopupView
{
	
	private const string CLOSE_ANIMATION_NAME = "UI_ANIM_LevelUp_Out";
	
	public RData m_FireworkFxRData;
	
	public Text m_LevelLabel;
	public Text m_LevelText;
	public Text m_ParaConLevelLabel;
	public Text m_RewardsText;
	public Text m_CloseButtonText;
	public LevelUpPopupRewardDataBase m_LevelUpPopupRewardData;

	public Transform m_ContainerSafeZone;
	public Transform m_BottomLeftSafeZoneAnchor;
	public Transform m_TopRightSafeZoneAnchor;

	public GameObject AnimationContainer;

	private Vector3 mBottomLeftSafeZonePosition;
	private Vector3 mTopRightSafeZonePosition;

	private Animator mAnimator;

	private RuntimeMovieClip mRuntimeMovieClip;

	/// <summary>
	/// One 2-second wait object is shared by every firework iteration, so the loop does not
	/// allocate a new one each time.
	/// </summary>
	readonly WaitForSeconds mWaitForSeconds = new WaitForSeconds(2f); 
	private void Start()
    {
	    mAnimator = GetComponent<Animator>();

	    // The corners are read only once, here. They must be read before the coroutine starts,
	    // because the coroutine runs at once up to its first yield and may already call
	    // GetRandomPositionInSafeZone.
	    mBottomLeftSafeZonePosition = m_BottomLeftSafeZoneAnchor.position;
	    mTopRightSafeZonePosition = m_TopRightSafeZoneAnchor.position;
		StartCoroutine(PlayFireworksFx());

	    RData rData = new RData("MovieClips", "big_characters", typeof(MovieClipAsset));
		MovieClipLibrary library = ((MovieClipAsset) rData.target).library;
		byte armatureIndex;
		byte skinIndex;
		string animationName;
		// This default loops the clip many times. Only the "reward" branch overrides it to play
		// once.
		short loopCount = short.MaxValue;
		// Random.value lies in [0, 1], so there is about a 20% chance of playing "reward" once and
		// an 80% chance of playing "great_loop". Both branches use the same armature and skin.
		float value = UnityEngine.Random.value;
		if (value < 0.2f)
		{
			armatureIndex = library.skeletons.lookup["big_jack"];
			skinIndex = library.skeletons.armatures[(int) armatureIndex].skinLookup["default"];
			animationName = "reward";
			loopCount = 1;
		}
		else
		{
			armatureIndex = library.skeletons.lookup["big_jack"];
			skinIndex = library.skeletons.armatures[(int) armatureIndex].skinLookup["default"];
			animationName = "great_loop";
		}
		mRuntimeMovieClip = AnimationContainer.AddComponent<RuntimeMovieClip>();
		mRuntimeMovieClip.Init(library, armatureIndex, skinIndex, byte.MaxValue, 0, false, true, false, float.NaN, (short) -1, true, (ushort) 0, true, true);
		mRuntimeMovieClip.GotoAndPlay(animationName, -1f, -1f, loopCount, true);
	}

	protected override void Destroy()
	{
		// StopAllCoroutines also ends ClosePopupRoutine, so after this the controller's ClosePopup
		// is not reached through that routine.
		StopAllCoroutines();
	}

	private LevelUpPopupController Controller
    {
	    get
	    {
	        return mController as LevelUpPopupController;
        }
    }
    
	public override void OnModelInitialized(BaseModel aModel)
    {

    }

    public override void OnModelReady(BaseModel aModel)
    {

    }

    public override void OnModelUpdated(BaseModel aModel)
    {
	
    }

    protected override void Localize()
    {
	    m_LevelLabel.text = EUiStringId.GetString(EUiStringId.Ui_Convention_Level_Up_Level);
	    m_ParaConLevelLabel.text = EUiStringId.GetString(EUiStringId.Paracon_Level_Up_Popup_Title);
        m_RewardsText.text = EUiStringId.GetString(EUiStringId.Ui_Convention_Level_Up_Your_Rewards);
        m_CloseButtonText.text = EUiStringId.GetString(EUiStringId.General_Button_Close);
    }

    protected override void OnStart()
    {

    }
    
    public void SetData(int aLevel, List<RewardData> rewardList)
    {
	    // Level 0 shows only the alternate title label. Any other level hides that label and shows
	    // the level number, formatted through LocalizationUtil.
	    if(aLevel == 0)
	    {
		    m_ParaConLevelLabel.gameObject.SetActive(true);
		    m_LevelText.gameObject.SetActive(false);
		    m_LevelLabel.gameObject.SetActive(false);
	    } else
	    {
		    m_ParaConLevelLabel.gameObject.SetActive(false);
		    m_LevelText.gameObject.SetActive(true);
		    m_LevelLabel.gameObject.SetActive(true);
		    m_LevelText.text = LocalizationUtil.Format(aLevel);
	    }
	    // The flag is true only when this level equals the configured level required for fans.
	    m_LevelUpPopupRewardData.SetReward(rewardList, (aLevel == ConventionModule.Instance.AttendeesConfiguration.requiredLevelForFans));
    }

    public void ClosePopup()
    {
    	mAnimator.Play(CLOSE_ANIMATION_NAME);
    	
    	StartCoroutine(ClosePopupRoutine());
    }

    private IEnumerator ClosePopupRoutine()
    {
    	// Play only takes effect on a later animator update, so the routine first waits until the
    	// out state is actually current. It then waits until that state is left. If the state
    	// never exits, the code after these loops never runs.
    	while (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName(CLOSE_ANIMATION_NAME))
    	{
    		yield return null;
    	}
    	
    	while (mAnimator.GetCurrentAnimatorStateInfo(0).IsName(CLOSE_ANIMATION_NAME))
    	{
    		yield return null;
    	}
    	
    	ConventionModule.Instance.ResumeConvention();
	    ConventionModule.Instance.RestoreConventionCamerasRendering();
    	
    	Controller.ClosePopup();
    }
    private IEnumerator PlayFireworksFx()
    {
	    var fireworkCount = 0;
	    // Ten fireworks, each kept for 2 seconds, take about 20 seconds in total, plus the time of
	    // the first load.
	    while (fireworkCount < 10)
	    {
		    fireworkCount++;
		    // Only the first iteration can wait on Load; every later pass finds the asset already
		    // loaded.
		    if(!m_FireworkFxRData.IsLoaded)
		    {
			    yield return m_FireworkFxRData.Load();
		    }
		    var pos = GetRandomPositionInSafeZone();
		    var go = Instantiate(m_FireworkFxRData.target as GameObject);

		    go.transform.SetParent(m_ContainerSafeZone);
		    
		    go.transform.position = pos;
		    go.transform.localPosition = Vector3.zero;
		    go.transform.localScale = new Vector3(450, 450, 1);
		    
		    yield return mWaitForSeconds;

		    // This is UnityEngine.Object.Destroy with an argument, not the class's parameterless
		    // Destroy override.
		    Destroy(go);
	    }
    }

    /// <summary>
    /// Picks x and y independently and uniformly between the two cached corners, with z set to 0.
    /// For example, corners (-2, -1) and (2, 1) give x in [-2, 2] and y in [-1, 1].
    /// </summary>
    private Vector3 GetRandomPositionInSafeZone()
    {
	    var x = UnityEngine.Random.Range(mBottomLeftSafeZonePosition.x, mTopRightSafeZonePosition.x);
	    var y = UnityEngine.Random.Range(mBottomLeftSafeZonePosition.y, mTopRightSafeZonePosition.y);
	    return new Vector3(x, y, -0f);
    }
}
