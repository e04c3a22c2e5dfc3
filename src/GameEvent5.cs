/*
 * Runs a sick-guest event using a per-frame update and a saved state machine. Start loads the
 * puddle prefab, asynchronously when needed, then recreates saved puddles, spawns the sick guy,
 * resumes according to the saved state and registers for updates. Each update counts down the
 * duration, gives a tip once after 20 seconds, and ends the event at zero. While medication is
 * out, each update keeps its sprite in sync and replays a highlight every 2 seconds once its
 * lifetime runs out. Collecting enough medication doobers drops loot; ending kicks the guy out and
 * completes once he has left. Players can also pay hard currency to rush the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.gameevent.specialization;
using BelmeZa;
using Snowstorm.Extensions;
using UnityEngine;

public class GameEvent5 : AbstractGameEvent<RegurgitatorGameEvent>, IUpdatable
{
	private enum EState : int
	{
		Loading = 0,
		Ready,
		SpawningMedicine,
		Ending
	}

	/// <summary>
	/// Saved as an int in EventState and cast back in ApplySaveData, so the enum order must stay
	/// stable.
	/// </summary>
	private EState mState = EState.Loading;

	private TimeContext mTimeContext;
	/// <summary>
	/// Seconds left, reduced each update by the convention time context's delta.
	/// </summary>
	private double mEventDuration;

	private SickGuyData mSickGuyData;

	private RData mPukePuddleRData;
	private readonly List<VomitPuddleData> mPukePuddleList = new List<VomitPuddleData>();
	private int mPukePuddleLimit;
	private readonly List<VomitController> mVomitControllerList = new List<VomitController>();

	private RData mCounterRData;
	private Doober mCurrentMedication;
	private SpriteRenderer mMedicationSpriteRenderer;
	private SpriteRendererIgloo mMedicationSpriteRendererIgloo;
	private double mMedicationLifeTime;

	private RData mHighlightVfxRData;
	private GameObject mCurrentHighlight;
	private RuntimeMovieClip mHighlightAnimation;
	public SickGuyCounter MedicationCounter;

	public event Action<int> MedicationCollected;
	public SickGuyController SickGuyController { get; private set; }
	public bool IsSpawningMedicine { get; private set; }
	public int CollectedMedication { get { return mSickGuyData.CollectedMedication; } }
	public int RequiredMedication { get; private set; }
	/// <summary>
	/// Example: with formula "[x]*5", 5 required and 3 collected, "2*5" evaluates to 10; the Max
	/// keeps [x] at 0 once enough medication is collected.
	/// </summary>
	public int CompleteEventCost { get { return NCalcUtil.Evaluate(Specialization.speedUpCostFormula.Replace("[x]", Mathf.Max(RequiredMedication - CollectedMedication, 0).ToString())); } }

	/// <summary>
	/// -1 means no saved id; only positive values override the spawned guy's id.
	/// </summary>
	private int mSavedUniqueID = -1;
	/// <summary>
	/// Lifts puddles slightly above the floor position they were recorded at.
	/// </summary>
	private readonly Vector3 mYPos = new Vector3(0, 0.02f, 0);

	protected override void StartGameEvent()
	{
		CreateSaveDataIfUndefined();
		GetValueFromTemplate();

		mTimeContext = TimeModule.Instance.GetTimeContext(ETimeContext.Convention);

		// Deferred until the puddle prefab is loaded, because InstantiateFX instantiates that
		// prefab.
		Action callback = () =>
		{
			if (mSickGuyData.VomitPuddleList != null)
			{
				var lTotalCount = mSickGuyData.VomitPuddleList.Count;
				{
					var vomitList = mPukePuddleList;
					mVomitControllerList.Capacity = lTotalCount;
					vomitList.Capacity = lTotalCount;
				}
				mSickGuyData.VomitPuddleList.ForEach(vomit =>
				{
					// Restored puddles are added here with their saved ids; InstantiateFX does not
					// add them a second time, because their id is non-negative.
					mPukePuddleList.Add(vomit);
					InstantiateFX(vomit.Location, vomit.UniqueId);
				});
			}
			SickGuyController = CrowdComponent.Instance.SpawnSickGuy(this);

			if (mSavedUniqueID > 0)
			{
				SickGuyController.UniqueId = mSavedUniqueID;
			}

			BuffModule.Instance.FeverModeController.FeverModeActivated += EndGameEvent;

			// Loading becomes Ready, SpawningMedicine restarts the counter and medication, and
			// Ending ends at once without registering for updates; Ready needs no action.
			switch (mState)
			{
				case EState.Loading:
					{
						mState = EState.Ready;
						break;
					}
				case EState.SpawningMedicine:
					{
						StartSpawningMedication();
						break;
					}
				case EState.Ending:
					{
						EndGameEvent();
						return;
					}
			}

			UpdateManager.Instance.Register(this);
		};

		mPukePuddleRData = ResourceModule.Instance.GameEvent.GetPukePuddleVfxPrefab();

		if (mPukePuddleRData.IsLoaded) { callback(); }
		else { StartCoroutine(LoadRData(mPukePuddleRData, callback)); }

	}

	private void GetValueFromTemplate()
	{
		// A positive value marks the template as already read. ApplySaveData calls this first,
		// which makes the call in StartGameEvent a no-op.
		if (RequiredMedication > 0)
		{
			return;
		}

		mPukePuddleLimit = Specialization.maximumVomitPuddles;
		RequiredMedication = NCalcUtil.Evaluate(Specialization.requiredMedicationFormula);

	}

	public void OnUpdate()
	{
		mEventDuration -= mTimeContext.DeltaTime;

		if (!mSickGuyData.TipGiven)
		{
			// Example: with a 120 s duration and 99.5 s left, 20.5 s have elapsed, so the tip
			// launches; TipGiven is saved, so it is not repeated after a restore.
			double lElapsed = Specialization.eventDuration - mEventDuration;
			if (lElapsed > 20f)
			{
				CrowdComponent.Instance.Karen.LaunchTipDialog(Specialization.tipDialogID);
				mSickGuyData.TipGiven = true;

			}
		}

		if (mEventDuration <= 0f)
		{
			EndGameEvent();
			return;
		}

		if (!IsSpawningMedicine || mCurrentMedication == null)
		{
			return;
		}

		// Refreshes when the renderer's sprite is missing or differs from the one the
		// SpriteRendererIgloo holds.
		if (mMedicationSpriteRenderer.sprite != mMedicationSpriteRendererIgloo.Sprite || mMedicationSpriteRenderer.sprite == null)
		{
			mMedicationSpriteRendererIgloo.Refresh();
		}

		mMedicationLifeTime -= mTimeContext.DeltaTime;

		if (mMedicationLifeTime > 0)
		{
			return;
		}

		PlayMedicationHighlightVfx();
		// After the first lifetime runs out, the highlight replays every 2 seconds until the
		// medication is collected.
		mMedicationLifeTime = 2.0f;
	}

	protected override void Destroy()
	{
		if (UpdateManager.IsInstantiated)
		{
			UpdateManager.Instance.Unregister(this);
		}

		if (BuffModule.IsInstantiated)
		{
			BuffModule.Instance.FeverModeController.FeverModeActivated -= EndGameEvent;
		}
	}

	public void InstantiateVomitGameObject(Vector3 aPosition)
	{
		// The cap applies only to new puddles; restored puddles go straight to InstantiateFX.
		if (mPukePuddleList.Count >= mPukePuddleLimit)
		{
			return;
		}

		InstantiateFX(aPosition);
	}

	public VomitController GetVomit(int aUniqueId)
	{
		return mVomitControllerList.Find((VomitController vomit) => vomit.UniqueId == aUniqueId);
	}

	public void RushEvent()
	{
		// Charges the cost before anything changes, while the collected count still reflects the
		// player's progress.
		InventoryModule.Instance.GetCurrency(ECurrencyType.Hard).Substract(CompleteEventCost);

		if (mCurrentMedication != null)
		{
			DooberModule.Instance.DestroyDoober(mCurrentMedication);
			mCurrentMedication = null;
		}

		SpawnReward(SickGuyController == null ? Vector3.zero : SickGuyController.transform.position);
		EndGameEvent();
	}

	void EndGameEvent()
	{
		// Set first so a save taken while the guy walks out reloads directly into the ending path.
		mState = EState.Ending;

		StopAllCoroutines();

		if (UpdateManager.IsInstantiated)
		{
			UpdateManager.Instance.Unregister(this);
		}

		if (mCurrentHighlight != null)
		{
			mCurrentHighlight.Destroy();
		}

		if (mCurrentMedication != null)
		{
			DooberModule.Instance.DestroyDoober(mCurrentMedication);
			mCurrentMedication = null;
		}

		// With no guy to remove, the event completes immediately; otherwise completion waits for
		// his LeftConvention event.
		if (SickGuyController == null)
		{
			RaiseCompleted();
			return;
		}

		SickGuyController.LeftConvention += OnSickGuyLeftConvention;
		SickGuyController.GetKickedOutOfConvention();
	}

	void OnSickGuyLeftConvention()
	{
		SickGuyController.LeftConvention -= OnSickGuyLeftConvention;

		if (MedicationCounter != null)
		{
			MedicationCounter.gameObject.Destroy();
		}

		RaiseCompleted();
	}

	private void InstantiateFX(Vector3 aPosition, int aUniqueId = -1)
	{
		var vomitVfx = Instantiate(mPukePuddleRData.target as GameObject);
		vomitVfx.transform.position = aPosition + mYPos;

		var vomitController = vomitVfx.GetComponent<VomitController>();
		vomitController.VomitCleaned += OnVomitCleaned;
		vomitController.VomitSelfCleaned += OnVomitCleaned;
		vomitController.SelfCleaningTime = Specialization.vomitPuddleDuration;
		vomitController.CleanUpTaskID = Specialization.vomitTaskReferenceId;
		vomitController.OnOpenAssignmentMenu = OnOpenVomitAssignmentMenu;

		// A negative id marks a new puddle: it gets a fresh id and a save record, while restored
		// puddles keep their saved id.
		if (aUniqueId < 0)
		{
			vomitController.UniqueId = SaveUtil.GetUniqueId();
			mPukePuddleList.Add(new VomitPuddleData(vomitController.UniqueId, aPosition));
		}
		else
		{
			vomitController.UniqueId = aUniqueId;
		}

		mVomitControllerList.Add(vomitController);
	}

	private bool OnOpenVomitAssignmentMenu(VomitController vomitController)
	{
		// Returns true while medication is spawning; otherwise it opens the sick guy's
		// notification and returns false.
		if (IsSpawningMedicine)
			return true;
		SickGuyController.OnNotificationClicked();
		return false;
	}

	private void OnVomitCleaned(VomitController vomitController)
	{
		vomitController.VomitCleaned -= OnVomitCleaned;
		vomitController.VomitSelfCleaned -= OnVomitCleaned;
		RemoveFromList(vomitController);
	}

	private void RemoveFromList(VomitController aVomitController)
	{
		// Puddle records are matched to the controller by UniqueId, so both lists drop the same
		// puddle.
		mPukePuddleList.Remove((VomitPuddleData puddle) => puddle.UniqueId == aVomitController.UniqueId);

		mVomitControllerList.Remove(aVomitController);
	}


	public void StartSpawningMedication()
	{
		// Guards repeated calls, including the call made when restoring the SpawningMedicine
		// state.
		if (IsSpawningMedicine)
		{
			return;
		}
		mState = EState.SpawningMedicine;
		IsSpawningMedicine = true;
		Action callback = () =>
		{
			var showdownContainer = ((Component)HUDManager.Instance.GetHudScreen(EScreen.HudShowdown)).GetComponent<ShowdownHUDView>().m_Container;
			var counter = Instantiate(mCounterRData.target as GameObject);
			counter.transform.SetParent(showdownContainer.transform, false);
			MedicationCounter = counter.GetComponent<SickGuyCounter>();
			MedicationCounter.Maximum = RequiredMedication;
			MedicationCounter.Value = mSickGuyData.CollectedMedication;
			SpawnMedication();
		};
		// Loading is chained: the counter prefab first, then the highlight prefab, then the
		// counter is built and the first medication spawns.
		mCounterRData = ResourceModule.Instance.Ui.GetSickGuyCounterRData();
		Action mCounterCallback = () =>
		{
			mHighlightVfxRData = ResourceModule.Instance.GameEvent.GetHighlightVfx();

			if (mHighlightVfxRData.IsLoaded) { callback(); }
			else { StartCoroutine(LoadRData(mHighlightVfxRData, callback)); }
		};

		if (mCounterRData.IsLoaded) { mCounterCallback(); }
		else { StartCoroutine(LoadRData(mCounterRData, mCounterCallback)); }
	}

	void SpawnMedication()
	{
		var position = PositionsFinderUtility.FindRandomPositionOverAnyFloorObject();
		this.mCurrentMedication = DooberModule.Instance.SpawnDoober(position, new DooberCreationData { Type = EDooberType.SickGuyEventMedication, Quantity = 1 }, true);
		mCurrentMedication.Collected += OnMedicationCollected;
		mMedicationSpriteRenderer = mCurrentMedication.GetComponentInChildren<SpriteRenderer>();
		mMedicationSpriteRendererIgloo = mCurrentMedication.GetComponentInChildren<SpriteRendererIgloo>();
		mMedicationLifeTime = this.Specialization.medicineLifeTime;
	}

	private void PlayMedicationHighlightVfx()
	{
		// One highlight object is created and then reused, reattached to each new medication.
		if (mCurrentHighlight == null)
		{
			mCurrentHighlight = Instantiate(mHighlightVfxRData.target as GameObject);
			mCurrentHighlight.transform.localScale = Vector3.one * 1.5f;
		}
		else
		{
			mCurrentHighlight.SetActive(true);
		}

		mCurrentHighlight.transform.SetParent(this.mCurrentMedication.transform, false);

		// Cached after the first lookup; a missing RuntimeMovieClip just skips playback.
		mHighlightAnimation = mHighlightAnimation ?? mCurrentHighlight.GetComponent<RuntimeMovieClip>();

		if (mHighlightAnimation == null)
		{
			return;
		}

		try
		{
			mHighlightAnimation.Play();
		}
		catch { }
	}

	private void OnMedicationCollected(Doober aMedication)
	{
		// Parks the highlight, hidden and unparented, when it sits on the collected medication, so
		// it can be reattached to the next one.
		if (mCurrentHighlight != null && mCurrentHighlight.transform.parent == mCurrentMedication.transform)
		{
			mCurrentHighlight.SetActive(false);
			mCurrentHighlight.transform.SetParent(null, false);
		}

		aMedication.Collected -= OnMedicationCollected;

		// Uses the count plus one. Example: with 3 required, collected 1 gives 2 < 3, so another
		// spawns; collected 2 gives 3, so the reward drops.
		if (mSickGuyData.CollectedMedication + 1 < RequiredMedication)
		{
			SpawnMedication();
		}
		else
		{
			SpawnReward(aMedication.CollectedPosition);
		}

		
	}

	private void SpawnReward(Vector3 aPosition)
	{
		List<DooberCreationData> lFromLoot = CollectionExtensions.CreateListNonNull<int, DooberCreationData>(Specialization.collectionLootTableList, lootTableId =>
		{
			var lootTable = RewardModule.Instance.GetLootTableById(lootTableId);
			RewardData reward = RewardUtil.GetRewardFromProbabilityList(lootTable.rewardList);
			// Rolls with no reward, type None or a non-positive quantity become null, and the list
			// builder drops them.
			return reward == null || reward.Type == ERewardType.None || reward.Quantity <= 0 ? null : DooberCreationDataUtil.FromRewardData(reward);
		});
		DooberModule.Instance.SpawnDoober(aPosition, lFromLoot);
		// Saves right after the loot drops.
		SaveModule.Instance.SaveCurrentState(true);
		mCurrentMedication = null;

		if (SickGuyController != null)
		{
			SickGuyController.GetReadyToBeKickedOut();
		}
	}

	public void CollectMedication()
	{
		// The pre-increment updates the saved count and the on-screen counter in one step.
		this.MedicationCounter.Value = ++mSickGuyData.CollectedMedication;
		if (this.MedicationCollected != null)
		{
			this.MedicationCollected(mSickGuyData.CollectedMedication);
		}

		if (mSickGuyData.CollectedMedication >= RequiredMedication)
		{
			EndGameEvent();
		}
	}

	public override GameEventData ToSaveData()
	{
		// No save data is produced before the sick guy exists.
		if (this.SickGuyController == null)
		{
			return null;
		}

		mSickGuyData.UniqueId = this.SickGuyController.UniqueId;
		mSickGuyData.EventState = (int)mState;
		mSickGuyData.RemainingDuration = mEventDuration;
		// Stores the live puddle list itself, so the saved data always reflects puddles added or
		// cleaned afterward.
		mSickGuyData.VomitPuddleList = mPukePuddleList;
		return mSickGuyData;
	}

	private void CreateSaveDataIfUndefined()
	{
		if (mSickGuyData != null)
			return;

		mSickGuyData = new SickGuyData { ReferenceIdentifier = (byte)GameEventId, RemainingDuration = Specialization.eventDuration };
		this.mEventDuration = Specialization.eventDuration;
	}

	protected override void ApplySaveData(GameEventData aSaveStateData)
	{
		// RequiredMedication must be known before the collected count is compared with it below.
		GetValueFromTemplate();
		mSickGuyData = (SickGuyData)aSaveStateData;
		mSavedUniqueID = mSickGuyData.UniqueId;

		mState = (EState)mSickGuyData.EventState;
		mEventDuration = mSickGuyData.RemainingDuration;

		if (mSickGuyData.CollectedMedication >= RequiredMedication)
		{
			// When this runs before the guy is spawned, the reward position falls back to the
			// origin.
			SpawnReward(SickGuyController == null ? Vector3.zero : SickGuyController.transform.position);
			EndGameEvent();
		}
		else if (mSickGuyData.RemainingDuration > 0)
		{
			return;
		}
		else
		{
			EndGameEvent();
		}
	}

	/// <summary>
	/// Yields until the resource has loaded, then runs the continuation.
	/// </summary>
	static IEnumerator LoadRData(RData aRData, Action aCallback)
	{
		yield return aRData.Load();
		aCallback();
	}
}
