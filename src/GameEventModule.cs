/*
 * Runs the convention's game events: a convention-time timer triggers a weighted random pick, each
 * launched event becomes a child GameObject with a component resolved by name, and active events
 * are tracked in a list plus a per-id count map. Launching adds an event's Difficulty to
 * CurrentDifficulty and completion subtracts it, while DifficultyLimit is rebuilt from level, hype
 * formula and attendant flow before each launch and blocks launches once exceeded. Available
 * events come from the configured group, filtered by enable flags and user level. Active events
 * are written into the save state on saving, recreated from it on load and torn down on unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.conman.convention.level;
using com.garrarel.conman.dialog.type;
using com.garrarel.conman.gameevent.configuration;
using com.garrarel.conman.gameevent.group;
using com.garrarel.conman.gameevent.type;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameEventModule : ConfigurableModule<GameEventModule, GameEventConfiguration>
{
	/// <summary>
	/// Used both as the GameObject name and as the type name resolved by reflection, e.g. id 7
	/// gives GameEvent7.
	/// </summary>
	private const string GameObjectNameFormat = "GameEvent{0}";

	/// <summary>
	/// Sum of Difficulty over all active events: added on launch, subtracted on completion, zeroed
	/// on unload.
	/// </summary>
	public int CurrentDifficulty;
	/// <summary>
	/// Sum of the level, hype and attendant flow shares; rebuilt by RefreshDifficultyLimit and
	/// adjusted in place by SetCurrentAttendantFlowDifficulty.
	/// </summary>
	public int DifficultyLimit;

	/** The game event list refreshed */
	public event Action GameEventListRefreshed = delegate {};

	/** The game event started. */
	public event Action<AbstractGameEvent> GameEventStarted = delegate {};

	/** The game event ended. */
	public event Action<AbstractGameEvent> GameEventEnded = delegate {};

	/// <summary>
	/// Candidate pool for random picks, replaced wholesale by RefreshAvailableGameEvents.
	/// </summary>
	private readonly List<GameEventProbability> mAvailableGameEventList = new List<GameEventProbability>(16);
	private readonly List<AbstractGameEvent> mActiveGameEventList = new List<AbstractGameEvent>(4);
	/// <summary>
	/// Number of active instances per id, read by IsEventActive and the max-concurrency filter and
	/// kept in step with mActiveGameEventList on launch and completion.
	/// </summary>
	private readonly Dictionary<EGameEvent, int> mActiveGameEventMap = new Dictionary<EGameEvent, int>(4, EnumComparer.GameEventEnumComparer);

	private int mCurrentLevelDifficulty;
	private int mCurrentHypeDifficulty;
	private int mCurrentAttendantFlowDifficulty;

	/// <summary>
	/// Convention-time seconds accumulated toward the next random launch.
	/// </summary>
	private float mSecondsSinceLastEvent;

	public com.garrarel.conman.gameevent.configuration.GameEventConfiguration GameEventConfiguration { get; private set; }

	public ConsoleLog Log { get; private set; }

	protected override void Destroy()
	{
		if (SaveModule.IsInstantiated)
		{
			SaveModule.Instance.SaveStateLoaded -= OnSaveStateLoaded;
			SaveModule.Instance.SaveStateSaving -= OnSaveStateSaving;
		}
	}

	protected override void OnModuleReady()
	{
		Log = Logger.GetConsoleLog(ELogCategory.GameEvent);
		SaveModule.Instance.SaveStateLoaded += OnSaveStateLoaded;
		SaveModule.Instance.SaveStateSaving += OnSaveStateSaving;
	}

	protected override void OnTemplateFilesUpdated()
	{
		// A configuration override takes precedence over the first GameEventConfiguration
		// template.
		GameEventConfiguration = (IsConfigurationOverride) ? m_ConfigurationOverride.Data : TemplateManager.Instance.GetFirstTemplate<com.garrarel.conman.gameevent.configuration.GameEventConfiguration>();

		// The availability filter reads the inventory's user level, which is why the pool is only
		// rebuilt once a save state is loaded.
		if (SaveModule.Instance.IsSaveStateLoaded)
		{
			// Update templates only when save state is loaded
			RefreshTemplates();
		}
	}

	protected override void OnSaveStateUnloaded()
	{
		// Completed is unhooked before each event is destroyed so no handler of this module stays
		// attached; the list and map are then cleared wholesale instead of going through
		// OnGameEventCompleted.
		for (int i = 0, count = mActiveGameEventList.Count; i < count; i++)
		{
			AbstractGameEvent aGameEvent = mActiveGameEventList[i];
			aGameEvent.Completed -= OnGameEventCompleted;
			Destroy(aGameEvent.gameObject);
		}

		mAvailableGameEventList.Clear();

		mActiveGameEventList.Clear();
		mActiveGameEventMap.Clear();
		CurrentDifficulty = 0;
	}

	/// <summary>
	/// In the convention, a random game event is launched every secondsDelayBetweenEvents of
	/// convention time (which stops while the convention is paused).
	/// </summary>
	private void Update()
	{
		if (!ConventionModule.IsInstantiated || !ConventionModule.Instance.IsInConvention)
		{
			return;
		}

		mSecondsSinceLastEvent += TimeModule.Instance.GetTimeContext(ETimeContext.Convention).DeltaTime;
		if (mSecondsSinceLastEvent < GameEventConfiguration.secondsDelayBetweenEvents)
		{
			return;
		}

		// The timer resets to zero instead of subtracting the delay, so any overshoot is dropped:
		// with a 30 s delay, 30.4 s accumulated restarts at 0.
		mSecondsSinceLastEvent = 0f;
		LaunchRandomGameEvent();
	}

	public bool IsEventInProgress()
	{
		if (mActiveGameEventList.Count == 0)
		{
			return false;
		}

		// None and GameEvent3 never count, GameEvent14 counts only while its hat party is active,
		// and ids outside the switch are skipped; e.g. active [GameEvent3, GameEvent14 without a
		// party] returns false.
		for (int i = 0; i < mActiveGameEventList.Count; ++i)
		{
			switch (mActiveGameEventList[i].GameEventId)
			{
				case EGameEvent.None:
				case EGameEvent.GameEvent3:
					continue;

				case EGameEvent.GameEvent1:
				case EGameEvent.GameEvent2:
				case EGameEvent.GameEvent4:
				case EGameEvent.GameEvent5:
				case EGameEvent.GameEvent6:
				case EGameEvent.GameEvent7:
				case EGameEvent.GameEvent8:
				case EGameEvent.GameEvent9:
				case EGameEvent.GameEvent10:
				case EGameEvent.GameEvent11:
				case EGameEvent.GameEvent12:
				case EGameEvent.GameEvent13:
					{
						return true;
					}
				case EGameEvent.GameEvent14:
					{
						GameEvent14 lGameEvent14 = (GameEvent14)mActiveGameEventList[i];
						if (lGameEvent14.HatPartyIsActive)
						{
							return true;
						}
						continue;
					}
			}
		}

		return false;
	}

	public void LaunchRandomGameEvent()
	{
		// Refreshing here lets LaunchGameEvent skip its own refresh, because it is called with
		// aIsFromRandom set to true.
		RefreshTemplates();
		RefreshCurrentLevelDifficulty();
		RefreshCurrentHypeDifficulty();
		RefreshDifficultyLimit();

		// Events are skipped entirely while the active events' summed difficulty already exceeds
		// the level, hype and attendant flow limit.
		if (CurrentDifficulty > DifficultyLimit)
		{
			return;
		}

		// The pick can be None, e.g. when every candidate has been filtered out.
		EGameEvent lGameEventId = GetGameEventIdFromProbabilityList(mAvailableGameEventList);
		if (lGameEventId == EGameEvent.None)
		{
			Log.Log("Cannot launch Game Event 'None'.", ELogLevel.Warning);
			return;
		}

		LaunchGameEvent(lGameEventId, true);
	}

	private EGameEvent previousSelectedGameEventId;

	/// <summary>
	/// Gates on tutorial and Fever Mode (both skipped by aBypassTutorialRestriction), re-checks
	/// difficulty only for manual launches, then creates, initializes and registers the event and
	/// raises GameEventStarted; returns null whenever a gate or lookup fails.
	/// </summary>
	public AbstractGameEvent LaunchGameEvent(EGameEvent aGameEventId, bool aIsFromRandom = false, bool aBypassTutorialRestriction = false)
	{
		// Launch Game Event only if no scripted tutorial active
		if (!aBypassTutorialRestriction && TutorialModule.Instance.ScriptedTutorialAsset != null && TutorialModule.Instance.ScriptedTutorialAsset.TutorialIsOngoing)
		{
			return null;
		}
		// Launch Game Event only if Fever Mode is not active, unless the restriction is bypassed
		if (!aBypassTutorialRestriction && BuffModule.Instance.FeverModeController.IsFeverModeActive)
		{
			return null;
		}

		if (!aIsFromRandom)
		{
			RefreshTemplates();
			RefreshCurrentLevelDifficulty();
			RefreshCurrentHypeDifficulty();
			RefreshDifficultyLimit();

			// The test is strictly greater: with limit 8 and current 8 a launch still goes ahead
			// and can push the sum above the limit, which then blocks further launches until
			// events complete.
			if (CurrentDifficulty > DifficultyLimit)
			{
				return null;
			}
		}

		List<GameEvent> lTemplateList = TemplateManager.Instance.GetTemplateListByType<GameEvent>();
		// Templates are matched by referenceId against the enum value cast to byte.
		GameEvent lGameEventTemplate = lTemplateList.Find(x => x.referenceId == (byte)aGameEventId);
		if (lGameEventTemplate == null)
		{
			string lMessage = string.Format("Cannot launch Game Event '{0}'.", aGameEventId);
			Log.Log(lMessage, ELogLevel.Warning);
			return null;
		}

		// GameEvent1 needs at least one unlocked superfan and switches to battle music, which
		// UpdateConventionMusic later reverts; GameEvent4 plays no alert sound.
		if (aGameEventId == EGameEvent.GameEvent1)
		{
			if (SuperfanModule.Instance.GetUnlockedSuperfanList().Count <= 0)
			{
				string lMessage = string.Format("Cannot launch Game Event '{0}' because the player doesn't have any superfan.", aGameEventId);
				Log.Log(lMessage, ELogLevel.Info);
				return null;
			}

			ConManAudioManager.Instance.PlaySFX("sfx_ui_alienInvasionAlert");
			ConManAudioManager.Instance.UpdateConventionMusic(EMusic.battle_full);
		}
		else if (aGameEventId != EGameEvent.GameEvent4)
		{
			ConManAudioManager.Instance.PlaySFX("sfx_ui_genericEventAlert");
		}

		AbstractGameEvent lGameEvent = CreateGameEventGameObject(aGameEventId);
		lGameEvent.Completed += OnGameEventCompleted;
		lGameEvent.Initialize(lGameEventTemplate);

		// The list entry, counter and difficulty added here are exactly what OnGameEventCompleted
		// undoes.
		mActiveGameEventList.Add(lGameEvent);

		TrackGenericGameEvent(lGameEventTemplate.Name);

		IncreaseGameEventCount(aGameEventId);
		CurrentDifficulty += lGameEvent.Difficulty;

		RaiseGameEventStarted(lGameEvent);

		return lGameEvent;
	}

	/// <summary>
	/// Recreates a saved event: only the tutorial gate applies, with no Fever Mode or difficulty
	/// check, no alert sound and no GameEventStarted, and Initialize receives the saved data.
	/// </summary>
	public AbstractGameEvent LaunchGameEvent(GameEventData aSaveStateData)
	{
		// Launch Game Event only if no scripted tutorial active
		if (TutorialModule.Instance.ScriptedTutorialAsset != null && TutorialModule.Instance.ScriptedTutorialAsset.TutorialIsOngoing)
		{
			return null;
		}

		// The saved ReferenceIdentifier is cast straight to the enum id.
		EGameEvent lGameEventId = (EGameEvent)aSaveStateData.ReferenceIdentifier;
		List<GameEvent> lTemplateList = TemplateManager.Instance.GetTemplateListByType<GameEvent>();
		GameEvent lGameEventTemplate = lTemplateList.Find(x => x.referenceId == (byte)lGameEventId);
		if (lGameEventTemplate == null)
		{
			string lMessage = string.Format("Cannot launch Game Event '{0}'.", lGameEventId);
			Log.Log(lMessage, ELogLevel.Warning);
			return null;
		}

		AbstractGameEvent lGameEvent = CreateGameEventGameObject(lGameEventId);
		lGameEvent.Completed += OnGameEventCompleted;
		lGameEvent.Initialize(lGameEventTemplate, aSaveStateData);

		mActiveGameEventList.Add(lGameEvent);

		TrackGenericGameEvent(lGameEventTemplate.Name);

		IncreaseGameEventCount(lGameEventId);
		CurrentDifficulty += lGameEvent.Difficulty;

		return lGameEvent;
	}

	/// <summary>
	/// Type.GetType with a plain name searches only the calling assembly and mscorlib, so the
	/// component class must carry exactly that name, without a namespace, in this assembly.
	/// </summary>
	private AbstractGameEvent CreateGameEventGameObject(EGameEvent aGameEventId)
	{
		string lName = string.Format(GameObjectNameFormat, (int)aGameEventId);
		GameObject lGameObject = new GameObject(lName);
		// Parenting to the module means Unity destroys the event object along with the module.
		lGameObject.transform.SetParent(this.transform, false);

		Type lType = Type.GetType(lName);
		return lGameObject.AddComponent(lType) as AbstractGameEvent;
	}

	/// <summary>
	///   When a Game Event completes, this method clears the completed game event
	///   and removes all references to it. At last is this game event destroyed.
	/// </summary> <param name="aGameEvent">The game event that has completed.</param>
	private void OnGameEventCompleted(AbstractGameEvent aGameEvent)
	{
		aGameEvent.Completed -= OnGameEventCompleted;

		mActiveGameEventList.Remove(aGameEvent);
		CurrentDifficulty -= aGameEvent.Difficulty;

		DecreaseGameEventCount(aGameEvent.GameEventId);

		// Unity defers Destroy to the end of the frame, so aGameEvent can still be read by
		// UpdateConventionMusic and by GameEventEnded listeners below.
		Destroy(aGameEvent.gameObject);

		// Runs after the count was decreased, so IsEventActive sees only the remaining instances.
		UpdateConventionMusic(aGameEvent.GameEventId);

		RaiseGameEventEnded(aGameEvent);
	}

	/// <summary>
	/// Checks if an event is active.
	/// </summary>
	/// <returns><c>true</c>, if the event is active, <c>false</c> otherwise.</returns>
	/// <param name="aReferenceIdentifier">Reference identifier.</param>
	public bool IsEventActive(EGameEvent aReferenceIdentifier)
	{
		return GetGameEventCount(aReferenceIdentifier) > 0;
	}

	public List<AbstractGameEvent> GetGameEventList(EGameEvent aType)
	{
		return mActiveGameEventList.FindAll(gameEvent => gameEvent.GameEventId == aType);
	}

	public List<T> GetGameEventList<T>() where T : AbstractGameEvent
	{
		return mActiveGameEventList.CreateList(gameEvent => gameEvent as T);
	}

	public T GetFirstGameEvent<T>() where T : AbstractGameEvent
	{
		return (T)mActiveGameEventList.Find(gameEvent => gameEvent is T);
	}

	/// <summary>
	/// Swaps only this share inside DifficultyLimit: a limit of 8 with flow 1, set to 3, becomes 8
	/// - 1 + 3 = 10; an unchanged value returns early.
	/// </summary>
	public void SetCurrentAttendantFlowDifficulty(int aDifficultyValue)
	{
		if (aDifficultyValue == mCurrentAttendantFlowDifficulty)
		{
			return;
		}
		// Only the previous attendant flow contribution is swapped out of the limit.
		DifficultyLimit -= mCurrentAttendantFlowDifficulty;
		mCurrentAttendantFlowDifficulty = aDifficultyValue;
		DifficultyLimit += mCurrentAttendantFlowDifficulty;
	}

	#region Event Callback

	private void OnSaveStateLoaded(GenericSaveState aStatusCode)
	{
		RefreshTemplates();
		RefreshCurrentLevelDifficulty();
		RefreshCurrentHypeDifficulty();
		RefreshDifficultyLimit();

		GenericSaveState lActiveSaveState = SaveModule.Instance.ActiveSaveState;
		// A null list is replaced with an empty one so OnSaveStateSaving can clear and fill it;
		// saved events that fail to relaunch (tutorial running, missing template) are not
		// recreated and so are absent from the next save.
		if (lActiveSaveState.GameEventList == null)
		{
			lActiveSaveState.GameEventList = new List<GameEventData>();
		}
		else
		{
			for (int i = 0, count = lActiveSaveState.GameEventList.Count; i < count; i++)
			{
				LaunchGameEvent(lActiveSaveState.GameEventList[i]);
			}
		}
	}

	private void OnSaveStateSaving(GenericSaveState aSaveState)
	{
		List<GameEventData> lGameEventList = aSaveState.GameEventList;
		// The list is rebuilt from scratch on every save, and events whose ToSaveData returns null
		// are not persisted.
		lGameEventList.Clear();

		for (int i = 0, count = mActiveGameEventList.Count; i < count; i++)
		{
			GameEventData lGameEventData = mActiveGameEventList[i].ToSaveData();
			if (lGameEventData != null)
			{
				lGameEventList.Add(lGameEventData);
			}
		}
	}

	#endregion

	#region Templates

	/// <summary>
	/// Templates should be refreshed when:
	/// - UserLevel is increased and a GameEvent has been loaded.
	/// - UserLevel is loaded.
	/// </summary>
	private void RefreshTemplates()
	{
		RefreshAvailableGameEvents();
	}

	/// <summary>
	/// Refreshes the list of available Game Events.
	/// It fetches the list of Game Event IDs from the GameEventConfiguration and matches it to the Game Events available in templates.
	/// Missing Game Event Templates will appear on the log.
	/// </summary>
	private void RefreshAvailableGameEvents()
	{
		// Each early return leaves the previous pool unchanged and skips GameEventListRefreshed.
		if (string.IsNullOrEmpty(GameEventConfiguration.activeGameEventGroup))
		{
			Log.Log("Active Game Events list is undefined.", ELogLevel.Warning);
			return;
		}

		GameEventGroup lActiveGameEventGroup = TemplateManager.Instance.GetTemplate<GameEventGroup>(GameEventConfiguration.activeGameEventGroup);
		if (lActiveGameEventGroup == null)
		{
			Log.Log("Active Game Events list is invalid.", ELogLevel.Warning);
			return;
		}

		List<GameEventProbability> lActiveGameEventList = lActiveGameEventGroup.gameEventList;
		if (lActiveGameEventList == null || lActiveGameEventList.Count == 0)
		{
			Log.Log("Active Game Events list is empty.", ELogLevel.Warning);
			return;
		}

		List<GameEventProbability> lActiveGameEventTemplateList = lActiveGameEventList.FindAll(IsGameEventProbabilityAvailablePredicate);

		mAvailableGameEventList.Clear();
		mAvailableGameEventList.AddRange(lActiveGameEventTemplateList);
		RaiseGameEventListRefreshed();
	}

	/// <summary>
	/// An entry qualifies when it is enabled, its levelRequirement does not exceed the user level,
	/// and the referenced GameEvent template is also enabled.
	/// </summary>
	private static bool IsGameEventProbabilityAvailablePredicate(GameEventProbability aGameEventProbability)
	{
		if (!aGameEventProbability.enabled)
		{
			return false;
		}

		byte lUserLevel = InventoryModule.Instance.UserLevel;
		if (aGameEventProbability.levelRequirement > lUserLevel)
		{
			return false;
		}

		GameEvent lGameEvent = TemplateManager.Instance.GetTemplate<GameEvent>(aGameEventProbability.gameEventId);
		return lGameEvent.enabled;
	}

	#endregion

	#region Difficulty

	private void RefreshCurrentLevelDifficulty()
	{
		// UserLevel is 1-based, so level 1 reads convention level index 0; a null level
		// contributes 0.
		int lConventionLevelIndex = InventoryModule.Instance.UserLevel - 1;
		ConventionLevel lConventionLevel = ConventionModule.Instance.GetConventionLevel(lConventionLevelIndex);
		mCurrentLevelDifficulty = (lConventionLevel == null) ? 0 : lConventionLevel.difficultyLimit;
	}

	private void RefreshCurrentHypeDifficulty()
	{
		if (string.IsNullOrEmpty(GameEventConfiguration.hypeToLimitFormula))
		{
			mCurrentHypeDifficulty = 0;
			return;
		}

		float lNormalizedHype = ConventionModule.Instance.NormalizedHype;
		// The formula receives normalized hype as x, e.g. x*4 with hype 0.5 adds 2 to the limit;
		// an empty formula contributes 0.
		NCalc.Expression lExpression = new NCalc.Expression(GameEventConfiguration.hypeToLimitFormula);
		lExpression.Parameters["x"] = lNormalizedHype;
		mCurrentHypeDifficulty = NCalcUtil.Evaluate(lExpression, 0);
	}

	private void RefreshDifficultyLimit()
	{
		// E.g. level 5, hype 2 and attendant flow 1 give a limit of 8.
		DifficultyLimit = mCurrentLevelDifficulty + mCurrentHypeDifficulty + mCurrentAttendantFlowDifficulty;
	}

	#endregion

	#region Event Raising

	private void RaiseGameEventListRefreshed()
	{
		// The events start with empty delegates, so raising them needs no null check.
		this.GameEventListRefreshed();
	}

	private void RaiseGameEventStarted(AbstractGameEvent aGameEvent)
	{
		this.GameEventStarted(aGameEvent);
	}

	private void RaiseGameEventEnded(AbstractGameEvent aGameEvent)
	{
		this.GameEventEnded(aGameEvent);
	}

	#endregion

	#region ProbabilityList Selection

	/// <summary>
	/// Weighted pick over the filtered pool, in which an event whose id has an active mission
	/// counts its weight twice. E.g. weights A=10 (mission active) and B=20 give a total of 40,
	/// with A covering [0,20) and B [20,40), so a roll of 25 selects B. The result, None included,
	/// becomes previousSelectedGameEventId.
	/// </summary>
	private EGameEvent GetGameEventIdFromProbabilityList(List<GameEventProbability> aProbabilityList)
	{
		EGameEvent lGameEventId = EGameEvent.None;
		double lTotalWeight = 0;

		List<GameEventProbability> lProbabilityList = aProbabilityList.FindAll(FilterProbabilityListPredicate);

		int lTotalCount = lProbabilityList.Count;
		int i;
		//Compute the total weight of all items together
		for(i = 0; i < lTotalCount; i++)
		{
			string lTemplateId = lProbabilityList[i].gameEventId;
			GameEvent lGameEvent = TemplateManager.Instance.GetTemplate<GameEvent>(lTemplateId);
			EGameEvent lIdTemp = (EGameEvent)lGameEvent.referenceId;

			if(MissionModule.Instance.IsMissionActive(lIdTemp) == true)
			{
				lTotalWeight += lProbabilityList[i].weight;
			}
			lTotalWeight += lProbabilityList[i].weight;
		}
		//Now choose a random item
		float lRandomWeight = Random.Range(0f, (float)lTotalWeight);

		lTotalWeight = 0;
		// The second pass repeats the same doubling so the cumulative bands match the first pass's
		// total; the first band whose running sum exceeds the roll wins.
		for(int j = 0; j < lTotalCount; j++)
		{
			string lTemplateId = lProbabilityList[j].gameEventId;
			GameEvent lGameEvent = TemplateManager.Instance.GetTemplate<GameEvent>(lTemplateId);
			EGameEvent lIdTemp = (EGameEvent)lGameEvent.referenceId;

			if(MissionModule.Instance.IsMissionActive(lIdTemp) == true)
			{
				lTotalWeight += lProbabilityList[j].weight;
			}
			lTotalWeight += lProbabilityList[j].weight;
			if(lTotalWeight > lRandomWeight)
			{
				lGameEventId = (EGameEvent)lGameEvent.referenceId;
				break;
			}
		}

		previousSelectedGameEventId = lGameEventId;
		return lGameEventId;
	}

	private bool FilterProbabilityListPredicate(GameEventProbability aGameEventProbability)
	{
		// Filter previously selected game event
		GameEvent lGameEvent = TemplateManager.Instance.GetTemplate<GameEvent>(aGameEventProbability.gameEventId);
		// Excludes the previous random pick, so random selection never repeats an event back to
		// back; with a single candidate, every other roll yields None.
		if (previousSelectedGameEventId == (EGameEvent)lGameEvent.referenceId)
		{
			return false;
		}

			// Filter Max Concurrency reached
		int lMaximumConcurrency = lGameEvent.maximumConcurrency;
		// A maximumConcurrency of 0 or below means unlimited; with a value of 2 and two instances
		// active, the entry is filtered out.
		return (lMaximumConcurrency <= 0) || (GetGameEventCount((EGameEvent)lGameEvent.referenceId) < lMaximumConcurrency);
	}

	#endregion

	#region Counter

	private int GetGameEventCount(EGameEvent aGameEventId)
	{
		int lGameEventCount;
		mActiveGameEventMap.TryGetValue(aGameEventId, out lGameEventCount);
		return lGameEventCount;
	}

	private void IncreaseGameEventCount(EGameEvent aGameEventId)
	{
		int lGameEventCount;
		if (mActiveGameEventMap.TryGetValue(aGameEventId, out lGameEventCount))
		{
			mActiveGameEventMap[aGameEventId] = ++lGameEventCount;
		}
		else
		{
			mActiveGameEventMap.Add(aGameEventId, 1);
		}
	}

	/// <summary>
	/// Decreases the game event count. The count never goes below zero.
	/// </summary>
	/// <param name="aGameEventId">A game event identifier.</param>
	private void DecreaseGameEventCount(EGameEvent aGameEventId)
	{
		int lGameEventCount;
		if (mActiveGameEventMap.TryGetValue(aGameEventId, out lGameEventCount))
		{
			if (lGameEventCount == 0)
			{
				return;
			}
			mActiveGameEventMap[aGameEventId] = --lGameEventCount;
		}
	}

	#endregion

	#region Music

	private void UpdateConventionMusic(EGameEvent aEventType)
	{
		// Battle music returns to the convention theme only once the last GameEvent1 instance has
		// ended.
		if (aEventType == EGameEvent.GameEvent1 && !IsEventActive(EGameEvent.GameEvent1))//Alien Invasion
		{
			ConManAudioManager.Instance.UpdateConventionMusic(EMusic.convention_theme);
		}
	}

	#endregion

	#region Analytics
	/// <summary>
	/// Logs one analytics event per launch, named after the template, from both LaunchGameEvent
	/// overloads.
	/// </summary>
	public void TrackGenericGameEvent(string aSituationName)
	{
			GameEventAnalyticEvent lEvent = new GameEventAnalyticEvent {
				SituationName = aSituationName
			};
  
			BelmeZa.MonoSingleton<AnalyticsManager>.Instance.LogEvent(lEvent);
	}
	#endregion
}
