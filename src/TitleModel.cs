/*
 * Runs the title screen's loading steps one after another and turns their weighted progress into a
 * smoothly filling value for the view. StartLoading builds the step list and cumulative
 * percentages once, starts a per-frame coroutine and launches the first step. Each step reports
 * back through OnLoadingStepProgress and OnLoadingStepCompleted, and a success launches the next
 * step. The coroutine eases SmoothLoadingProgress toward LoadingProgress and rotates tips every
 * eight seconds. Once the smooth value reaches 1 it raises LoadingCompleted after a half-second
 * delay, while a failed step raises it at once with its status code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class TitleModel : BaseModel, ILoadingStepHandler
{
 
	#region Constants
	
	private const float WaitDurationOnceCompleted = 0.5f;
	
	private const float SmoothFillingStep = 0.015f;

	private const float TipDisplayDuration = 8;
	
	#endregion
	
	#region Private Properties
	
	private List<AbstractLoadingStep> mLoadingStepList;

	/// <summary>
	/// Cumulative end fraction of each step in list order, so each entry is at least the one before
	/// it; the last entry is exactly 1.
	/// </summary>
	private List<float> mLoadingStepPourcentage;
	
	private int mLoadingStepIndex;
	
	/// <summary>
	/// End fraction of the most recent successful step, or 0 before any step succeeds.
	/// </summary>
	private float mLastCompletedPourcentage;
	
	private IEnumerator mSmoothProgressCoroutine;
	
	private ETitleStatusCode mStatusCode;

	private string[] mTipsList;

	/// <summary>
	/// Tips not yet shown in the current cycle; GetNextTip refills it from mTipsList once it
	/// empties.
	/// </summary>
	private List<string> mTipsPoolList = new List<string>();

	private float mTipElapsed;

	private string[] mLoadingButtons;

	private float mTargetRotation;

	/// <summary>
	/// Clicks required at the current angle before ClickAndGetRotation halves the angle and doubles
	/// this target.
	/// </summary>
	private Int32 mNextClickTarget;

	private Int32 mElapsedClicks;

	private float mNextClickAngle;

	#endregion
	
	#region Public Methods

	public TitleModel() { }

    #region Events
	
	public event Action TipChanged;

	public event Action<ETitleStatusCode> LoadingCompleted;

	#endregion

	protected override void Destroy()
	{
		// Clearing the event drops every subscriber, so no completion can reach them after
		// destruction.
		this.LoadingCompleted = null;

		if (this.mSmoothProgressCoroutine != null)
		{
			StopCoroutine(this.mSmoothProgressCoroutine);
			this.mSmoothProgressCoroutine = null;
		}
	}

	public override void Initialize()
	{
		string[] tips = {
			EAppStringId.Loading_Texts01,
			EAppStringId.Loading_Texts02,
			EAppStringId.Loading_Texts03,
			EAppStringId.Loading_Texts04,
			EAppStringId.Loading_Texts06,
			EAppStringId.Loading_Texts07,
			EAppStringId.Loading_Texts08,
			EAppStringId.Loading_Texts09,
			EAppStringId.Loading_Texts10,
			EAppStringId.Loading_Texts11,
			EAppStringId.Loading_Texts12,
			EAppStringId.Loading_Texts13,
			EAppStringId.Loading_Texts14,
			EAppStringId.Loading_Texts15,
			EAppStringId.Loading_Texts16,
			EAppStringId.Loading_Texts17,
			EAppStringId.Loading_Texts18,
			EAppStringId.Loading_Texts19,
			EAppStringId.Loading_Texts20,
			EAppStringId.Loading_Texts21,
			EAppStringId.Loading_Texts22,
			EAppStringId.Loading_Texts23,
			EAppStringId.Loading_Texts24,
			EAppStringId.Loading_Texts25,
			EAppStringId.Loading_Texts26,
			EAppStringId.Loading_Texts27,
			EAppStringId.Loading_Texts28,
			EAppStringId.Loading_Texts29,
			EAppStringId.Loading_Texts30,
			EAppStringId.Loading_Texts31,
			EAppStringId.Loading_Texts32
		};

		this.mLoadingButtons = new string[]
		{"loadingbutton_brenda",
			"loadingbutton_dawn",
			"loadingbutton_jack",
			"loadingbutton_joss",
			"loadingbutton_kevin",
			"loadingbutton_stutter",
			"loadingbutton_tiffany",
			"loadingbutton_wray",
		};

		// Each string id is resolved to its text once here, so later tip picks are plain list
		// lookups.
		this.mTipsList = new String[tips.Length];
		for (int tipIndex = 0; tipIndex < tips.Length; ++tipIndex)
		{
			this.mTipsList[tipIndex] = EAppStringId.GetString(tips[tipIndex]);
		}
		this.mTipsPoolList.AddRange(this.mTipsList);

		// The first click rotates a full 360 degrees, and a target of 1 makes the angle halve
		// right after that click.
		this.mNextClickAngle = 360f;
		this.mNextClickTarget = 1;
	}
	
	public override void FetchRequiredData()
	{
		this.OnRequiredDataFetched();
	}
	
	#endregion
	
	#region Public Properties
	
	public float LoadingProgress { get; private set; }

	public float SmoothLoadingProgress { get; private set; }
	
	#endregion
	
	#region ILoadingStepHandler interface
	
	public void OnLoadingStepProgress(AbstractLoadingStep aLoadingStep)
	{
		// The band for the current step is its end fraction minus the previous step's end. With
		// weights 60, 30, 5, 5, 5 (total 105), the ends are about 0.571, 0.857, 0.905, 0.952 and
		// 1. Step 1 at Progress 0.5 then gives 0.571 + 0.286 × 0.5 ≈ 0.714.
		var previousPourcentage = this.mLoadingStepPourcentage[this.mLoadingStepIndex] - this.mLastCompletedPourcentage;
		var currentPourcentage = previousPourcentage * aLoadingStep.Progress;
		
		this.LoadingProgress = mLastCompletedPourcentage + currentPourcentage;
	}
	
	public void OnLoadingStepCompleted(AbstractLoadingStep aLoadingStep, ETitleStatusCode aStatusCode)
	{
		// This cleanup runs after every step, whether it succeeded or failed.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		if (aStatusCode == ETitleStatusCode.Success)
		{
			TitleModel.LogCompletedLoadingStep(aLoadingStep.TrackingName);

			// Progress snaps to the step's end even if its last progress report fell short of 1.
			this.mLastCompletedPourcentage = this.mLoadingStepPourcentage[this.mLoadingStepIndex];
			this.LoadingProgress = mLastCompletedPourcentage;
			
			this.CloseLoadingStep();
		}
		
		else
		{
			// On failure no further step is launched, and LoadingCompleted carries this code
			// immediately rather than waiting for the smooth fill.
			this.mStatusCode = aStatusCode;
			
			this.RaiseLoadingCompleted();
		}
	}
	
	#endregion
	
	#region Public Methods
	
	public void StartLoading()
	{
		// Steps and percentages are built only on the first call; later calls reuse them.
		if (this.mLoadingStepList == null)
		{
			this.CreateLoadingSteps();
			this.CalculateLoadingStepsPourcentage();
		}
		
		// Stopping the earlier coroutine keeps two loops from advancing SmoothLoadingProgress and
		// tip timing at once.
		if (this.mSmoothProgressCoroutine != null)
		{
			StopCoroutine(this.mSmoothProgressCoroutine);
		}
		this.mSmoothProgressCoroutine = this.UpdateProgressSmoothlyCoroutine();
		
		StartCoroutine(this.mSmoothProgressCoroutine);
		
		// Both progress values and the status are reset before the first step is launched, so its
		// reports start from zero.
		this.LoadingProgress = 0;
		SmoothLoadingProgress = 0;
		
		this.mStatusCode = ETitleStatusCode.Success;
		
		this.RaiseModelUpdated();
		
		this.LaunchNextLoadingStep();
	}

	public RData GetRandomButtonRData()
	{
		var buttonIndex = UnityEngine.Random.Range(0, this.mLoadingButtons.Length);
		var imageName = mLoadingButtons[buttonIndex];
		return new RData("Textures/Loading", imageName, typeof (Texture2D));
	}

	#endregion

	#region Private Methods

	private IEnumerator UpdateProgressSmoothlyCoroutine()
	{
		// The loop ends only when the smooth value reaches 1, which needs LoadingProgress to reach
		// the final cumulative entry of exactly 1.
		while (SmoothLoadingProgress < 1)
		{
			this.mTipElapsed += Time.deltaTime;
			if (this.mTipElapsed >= TitleModel.TipDisplayDuration)
			{
				this.TipChanged.Raise();
				this.mTipElapsed = 0;
			}

			if (SmoothLoadingProgress < LoadingProgress)
			{
				// At 0.015 per frame a full bar takes about 67 frames; the clamp below keeps the
				// smooth value from overtaking LoadingProgress.
				SmoothLoadingProgress += SmoothFillingStep;
				
				if (SmoothLoadingProgress > LoadingProgress)
				{
					SmoothLoadingProgress = LoadingProgress;
				}
				
				this.RaiseModelUpdated();
			}
			
			yield return null;
		}
		
		this.CompleteLoadingProcess();
	}
	
	private void CompleteLoadingProcess()
	{
		// The 0.5 s delay leaves the full bar visible before completion is raised.
		MonoSingleton<ApplicationManager>.Instance.DelayCall(RaiseLoadingCompleted, WaitDurationOnceCompleted);
	}
	
	private void RaiseLoadingCompleted()
	{
		if (this.LoadingCompleted != null)
		{
			this.LoadingCompleted(this.mStatusCode);
		}
	}

	private void CreateLoadingSteps()
	{
		// With the LocalTemplates keyword, the list gets an offline templates step plus an online
		// one unless offline mode is on. Otherwise it gets a single online templates step at
		// double weight.
		this.mLoadingStepList = new List<AbstractLoadingStep>();

		// ORDER IS IMPORTANT
		if (MonoSingleton<ApplicationManager>.Instance.GameStatusData.IsKeyword(EServerKeyword.LocalTemplates))
		{
			this.mLoadingStepList.Add(new TemplatesOfflineLoadingStep(this, 30));

			if (!MonoSingleton<ApplicationManager>.Instance.Configuration.IsUsingOfflineMode)
			{
				this.mLoadingStepList.Add(new TemplatesLoadingStep(this, 30));
			}
		}
		else
		{
			this.mLoadingStepList.Add(new TemplatesLoadingStep(this, 60));
		}

		this.mLoadingStepList.Add(new AssetBundlesLoadingStep(this, 30));
		this.mLoadingStepList.Add(new OpenBundlesLoadingStep(this, 5));
		this.mLoadingStepList.Add(new OpenSaveStatesLoadingStep(this, 5));
		this.mLoadingStepList.Add(new SocialAuthenticationLoadingStep(this, 5));
	}

	private void CalculateLoadingStepsPourcentage()
	{
		var totalWeight = 0;
		var totalCount = this.mLoadingStepList.Count;
		
		this.mLoadingStepPourcentage = new List<float>(totalCount);
		
		for (Int32 i = 0; i < totalCount; i++)
		{
			// The weights are summed first so each step's share can be taken as a fraction of the
			// total.
			totalWeight += this.mLoadingStepList[i].Weight;
		}
		
		var previousPourcentage = .0f;
		for (Int32 i = 0; i < totalCount; i++)
		{
			// This step's share of the total weight; with the 105 total above, the first step's
			// share is 60/105 ≈ 0.571.
			var pourcentage = (float)this.mLoadingStepList[i].Weight / (float)totalWeight;
			
			// The last entry is set to exactly 1, which the loop in
			// UpdateProgressSmoothlyCoroutine waits for.
			this.mLoadingStepPourcentage.Add(i == totalCount - 1 ? 1f : previousPourcentage + pourcentage);
			previousPourcentage += pourcentage;
		}
	}
	
	/// <summary>
	/// The index must be in range; CloseLoadingStep checks it before calling again.
	/// </summary>
	private void LaunchNextLoadingStep()
	{
		var currentStep = this.mLoadingStepList[this.mLoadingStepIndex];
		currentStep.Execute();
	}
	
	private void CloseLoadingStep()
	{
		this.mLoadingStepIndex++;
		
		// After the last step nothing more is launched, and completion comes from the coroutine
		// once smoothing reaches 1.
		if (this.mLoadingStepIndex < this.mLoadingStepList.Count)
		{
			this.LaunchNextLoadingStep();
		}
	}

	public string GetNextTip()
	{
		// Tips are drawn at random without repeats: removed tips come back only when the pool
		// empties, so each cycle of 31 calls shows all 31 tips once.
		var tipIndex = UnityEngine.Random.Range(0, mTipsPoolList.Count);
		var tipText = mTipsPoolList[tipIndex];
		mTipsPoolList.RemoveAt(tipIndex);

		if (mTipsPoolList.Count == 0)
		{
			mTipsPoolList.AddRange(this.mTipsList);
		}
		return tipText;
	}

	public float ClickAndGetRotation()
	{
		this.mTargetRotation += this.mNextClickAngle;
		var rotateBy = this.mNextClickAngle;

		this.mElapsedClicks ++;
		// The resulting sequence is 1 click at 360°, 2 at 180°, 4 at 90° and 8 at 45°, so each
		// batch adds 360° in total.
		if (this.mElapsedClicks >= this.mNextClickTarget)
		{
			this.mNextClickTarget *= 2;
			this.mElapsedClicks = 0;
			this.mNextClickAngle /= 2;
		}

		return rotateBy;
	}

	public enum ETitleStatusCode : byte
	{
		Success,
		
		TemplateFileFailed,
		
		AssetBundlesFailed,

		NotEnoughDiskSpace
	}
	
	#endregion

	/// <summary>
	/// Sends an analytics event named after the completed step and flagged as happening during
	/// loading.
	/// </summary>
	private static void LogCompletedLoadingStep(string aStepName)
	{
		var analyticEvent = new BaseAnalyticEvent()
		{
			Name = aStepName,
			IsDuringLoading = true
		};

		MonoSingleton<AnalyticsManager>.Instance.LogEvent(analyticEvent);
	}
}
