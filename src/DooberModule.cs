/*
 * Spawns collectible doobers in the convention world, keeps a save record for each one in the save
 * state's doober list until it is collected, and then grants its reward. On save load the list is
 * captured; on convention launch each saved record is spawned again. New doobers come from
 * creation data, which CreateDoober turns into fresh records. A collected doober is swapped for a
 * HUD doober that flies to a HUD target. On arrival, mDooberToSaveDataMap finds the record by the
 * doober's unique id, the record leaves the save list, and the reward is granted. Spawning returns
 * null until the showdown HUD has been displayed, because OnHudDisplayed is what sets
 * mShowdownHudView.
 */
using com.garrarel.conman.doober;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using BelmeZa;
using allalor.conman.input;
using BelmeZa.Extension.Dotnet;
using com.garrarel.conman.doober.configuration;

public class DooberModule : ConfigurableModule<DooberModule, DooberConfiguration> {

	public const int InvalidDooberUniqueId = 0;

	/// <summary>
	/// Seconds between one doober and the next in SpawnDoobersCoroutine; Start wraps it in
	/// mSuspensionBetweenSpawns.
	/// </summary>
	private const float DelayBetweenSpawns = 0.2f;

	/// <summary>
	/// Sphere collider radius for medication doobers, larger than the 0.82 used for all other
	/// types.
	/// </summary>
	private const float SickGuyEventMedicationColliderRadius = 1.23f;

	/// <summary>
	/// Sphere collider radius given to every doober except the medication type.
	/// </summary>
	private const float Collider = 0.82f;

	/// <summary>
	/// Set in OnTemplateFilesUpdated; each spawn reads secondsBeforeAutoCollection from it, so
	/// spawning before it is set would fail.
	/// </summary>
	public com.garrarel.conman.doober.configuration.DooberConfiguration DooberConfiguration { get; private set; }

	/// <summary>
	/// World doobers that have been spawned and are not yet collected or destroyed.
	/// </summary>
	private readonly List<Doober> mActiveDooberList = new List<Doober>(8);

	private readonly List<HudDoober> mActiveHudDooberList = new List<HudDoober>(8);
	/// <summary>
	/// Maps a doober's UniqueId to its save record. A HUD doober only carries id, type and
	/// quantity, so on arrival this map supplies the SpecificId and the exact record to drop from
	/// the save list. Dictionary.Add throws on a repeated id.
	/// </summary>
	private readonly Dictionary<int, DooberSaveData> mDooberToSaveDataMap = new Dictionary<int, DooberSaveData>(16);

	/// <summary>
	/// Every doober appears 2 units above its target, whose y the callers first force to 0.
	/// </summary>
	private readonly Vector3 InitialSpawnOffset = new Vector3(0.0f, 2.0f, 0.0f);
	/// <summary>
	/// Lowers medication doobers after the 2-unit spawn offset: 0 + 2 - 1.95 leaves them 0.05 above
	/// the ground.
	/// </summary>
	private readonly Vector3 SickGuyEventMedicationDooberSpawnOffset = new Vector3(0.0f, -1.95f, 0.0f);
	private readonly Vector3 SickGuyEventMedicationDooberScale = new Vector3(0.8f, 0.8f, 0.8f);

	/// <summary>
	/// One wait object, built in Start and yielded again between each pair of staggered spawns.
	/// </summary>
	private SuspendForSeconds mSuspensionBetweenSpawns;
	/// <summary>
	/// The three HUD fields stay null until OnHudDisplayed sees the matching screen.
	/// </summary>
	private ShowdownHUDView mShowdownHudView;
	private CellphoneHudView mCellphoneHudView;
	private Camera mShowdownHudCamera;

	/// <summary>
	/// The same list object as the save state's DooberList, so adding or removing records here
	/// changes what gets saved.
	/// </summary>
	private List<DooberSaveData> mDooberSaveDataList;

	/// <summary>
	/// The setter pushes the value to HUD doobers already in flight. HUD doobers created later are
	/// not given it, and HudDoober.SetActive itself does nothing.
	/// </summary>
	public bool IsHudDoobersVisible
	 {
		get
		{
			return m_IsHudDoobersIsHudDoobersVisible;
		}

		set
		{
			m_IsHudDoobersIsHudDoobersVisible = value;
			mActiveHudDooberList.ForEach((hudDoober) => hudDoober.SetActive(value));
		}
	 }
	bool m_IsHudDoobersIsHudDoobersVisible;

	/// <summary>
	/// Each handler is removed only if its singleton is still instantiated. HudDisplayed is
	/// included even though it is subscribed in Start.
	/// </summary>
	protected override void Destroy()
	{
		if (MonoSingleton<SaveModule>.IsInstantiated) {
			MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;
		}

		if (MonoSingleton<ConventionModule>.IsInstantiated) {
			MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= OnConventionLaunched;
		}

		if (MonoSingleton<HUDManager>.IsInstantiated) {
			MonoSingleton<HUDManager>.Instance.HudDisplayed -= OnHudDisplayed;
		}
	}

	protected override void OnModuleReady()
	{
		MonoSingleton<SaveModule>.Instance.SaveStateLoaded += OnSaveStateLoaded;
		MonoSingleton<ConventionModule>.Instance.ConventionLaunched += OnConventionLaunched;
	}

	protected override void OnTemplateFilesUpdated()
	{
		DooberConfiguration = IsConfigurationOverride ? m_ConfigurationOverride.Data : TemplateManager.Instance.GetFirstTemplate<com.garrarel.conman.doober.configuration.DooberConfiguration>();
	}

	protected override void OnSaveStateUnloaded()
	{
	}

	/// <summary>
	/// Both steps happen once. The wait object is shared by every staggered spawn, and HudDisplayed
	/// is hooked here rather than in OnModuleReady.
	/// </summary>
	void Start()
	{
		mSuspensionBetweenSpawns = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, DelayBetweenSpawns);
		HUDManager.Instance.HudDisplayed += OnHudDisplayed;
	}

	/// <summary>
	/// The showdown HUD also supplies its first screen camera. SpawnHudDoober uses it to place HUD
	/// doobers on the canvas.
	/// </summary>
	private void OnHudDisplayed(EScreen aScreenType)
	{
		// The cellphone HUD is looked up once; the showdown HUD is looked up again each time it
		// is displayed.
		if (aScreenType == EScreen.HudCellphone && mCellphoneHudView == null) {
			var cellphoneHudScreen = HUDManager.Instance.GetHudScreen(aScreenType);
			mCellphoneHudView = cellphoneHudScreen.GetComponent<CellphoneHudView>();
		}

		if (aScreenType == EScreen.HudShowdown) {
			var showdownHudScreen = HUDManager.Instance.GetHudScreen(aScreenType);
			mShowdownHudView = showdownHudScreen.GetComponent<ShowdownHUDView>();
			mShowdownHudCamera = showdownHudScreen.GetComponent<ShowdownHUDController>().m_ScreenCameras[0];
		}
	}

	/// <summary>
	/// A missing list is created and written back into the save state, so later additions are
	/// saved. The medication records are removed after that write-back, so they leave the save
	/// state too.
	/// </summary>
	private void OnSaveStateLoaded(GenericSaveState aSaveState)
	{
		//We can´t restore in convention sick guy events doobers, because its a clientside event	
		mDooberSaveDataList = aSaveState.DooberList ?? new List<DooberSaveData>(4);
		aSaveState.DooberList = mDooberSaveDataList;
		mDooberSaveDataList.RemoveAll((dooberData) => dooberData.Type == (byte)EDooberType.SickGuyEventMedication);
	}

	/// <summary>
	/// Unsubscribes itself, so saved doobers are respawned only on the first launch. They go
	/// through the save-record overload, which reuses the loaded records instead of adding new
	/// ones.
	/// </summary>
	private void OnConventionLaunched()
	{
		MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= OnConventionLaunched;

		mDooberSaveDataList.ForEach((dooberData) => SpawnDoober(dooberData));
	}

	/// <summary>
	/// Respawns a saved doober at ground level from its stored WorldX and WorldZ, and throws it
	/// left or right at random (Random.value &gt; 0.5). The record is mapped but not appended to
	/// mDooberSaveDataList, since it is already there. Returns null if the module is disabled, the
	/// showdown HUD is unknown, the type is None, or no resource exists for the type.
	/// </summary>
	public Doober SpawnDoober(DooberSaveData aDooberSaveData)
	{
		if (!IsModuleEnabled) {
			return null;
		}

		if (mShowdownHudView == null) {
			return null;
		}

		var dooberType = (EDooberType)aDooberSaveData.Type;
		if (dooberType == EDooberType.None) {
			return null;
		}

		Vector3 showdownPosition = new Vector3(
			aDooberSaveData.WorldX,
			0,
			aDooberSaveData.WorldZ
		);

		var doobetGO = CreateDooberGameObject(dooberType, showdownPosition);
		if (doobetGO == null) {
			return null;
		}

		var doober = doobetGO.GetComponent<Doober>();
		doober.Collected += OnDooberCollected;
		doober.SaveData = aDooberSaveData;
		doober.IsAutoCollected = true;
		doober.GetComponent<ClickDetector>().SelectionOrder = EInputSelectionOrder.Doober;
		doober.GetComponent<SphereCollider>().radius = Collider;
		doober.SetMaximumDuration((float)DooberConfiguration.secondsBeforeAutoCollection);

		doober.Initialize(dooberType.GetAttributeExt<DooberAttribute>());
		doober.Throw(UnityEngine.Random.value > 0.5f);

		mActiveDooberList.Add(doober);
		mDooberToSaveDataMap.Add(doober.UniqueId, aDooberSaveData);

		return doober;
	}

	/// <summary>
	/// Spawns one doober from creation data. CreateDoober hands it back inactive and already
	/// registered; it is switched on here. Medication doobers are not auto-collected, take the
	/// troublemaker selection order and a larger collider, and are lowered and scaled to 0.8. Every
	/// other type is thrown in the requested direction.
	/// </summary>
	public Doober SpawnDoober(Vector3 aTargetPosition, DooberCreationData aDooberData, bool aIsMovingRight = true)
	{
		if (!IsModuleEnabled || aDooberData.Type == EDooberType.None) {
			return null;
		}

		if (mShowdownHudView == null) {
			return null;
		}

		aTargetPosition.y = 0.0f;
		Doober doober = CreateDoober(aTargetPosition, aDooberData);

		doober.gameObject.SetActive(true);

		if (aDooberData.Type == EDooberType.SickGuyEventMedication) {
            doober.IsAutoCollected =  false;
			doober.GetComponent<ClickDetector>().SelectionOrder = EInputSelectionOrder.Troublemaker;
			doober.GetComponent<SphereCollider>().radius = SickGuyEventMedicationColliderRadius;

			doober.transform.position += SickGuyEventMedicationDooberSpawnOffset;
			doober.transform.localScale = SickGuyEventMedicationDooberScale;
        } else {
			doober.transform.localScale = Vector3.one;
			doober.Throw(aIsMovingRight);
		}

		return doober;
	}


	/// <summary>
	/// Creates a doober inactive, so callers can finish setting it up before it shows. It gets a
	/// new save record whose world X and Z are cut to integers (x 3.7 becomes 3, -2.4 becomes -2).
	/// The record is put in the id map and, except for medication, appended to the save list, so
	/// the doober persists until collected.
	/// </summary>
	private Doober CreateDoober(Vector3 aTargetPosition, DooberCreationData aDooberData)
	{
		var doobetGO = CreateDooberGameObject(aDooberData.Type, aTargetPosition);
		if (doobetGO == null) {
			return null;
		}

		doobetGO.SetActive(false);

		var doober = doobetGO.GetComponent<Doober>();

		doober.Collected += OnDooberCollected;
		doober.SaveData = new DooberSaveData {
			Type = (byte)aDooberData.Type,
			Quantity = aDooberData.Quantity,
			SpecificId = aDooberData.SpecificId,
			WorldX = (int)aTargetPosition.x,
			WorldZ = (int)aTargetPosition.z
		};

		doober.IsAutoCollected = true;
		doober.GetComponent<ClickDetector>().SelectionOrder = EInputSelectionOrder.Doober;
		doober.GetComponent<SphereCollider>().radius = Collider;
		doober.SetMaximumDuration((float)DooberConfiguration.secondsBeforeAutoCollection);

		doober.Initialize(aDooberData.Type.GetAttributeExt<DooberAttribute>());
		mActiveDooberList.Add(doober);
		mDooberToSaveDataMap.Add(doober.UniqueId, doober.SaveData);

		if (aDooberData.Type != EDooberType.SickGuyEventMedication) {
			// Medication records are never saved, matching their removal in OnSaveStateLoaded.
			mDooberSaveDataList.Add(doober.SaveData);
		}

		return doober;
	}

	/// <summary>
	/// An empty list spawns nothing. A single entry spawns at once, thrown right, without
	/// flattening. Larger lists are merged by FlattenDoobers, which empties the caller's list, and
	/// then revealed one at a time by the coroutine.
	/// </summary>
	public void SpawnDoober(Vector3 aTargetPosition, List<DooberCreationData> aDooberDataList)
	{
		int doobersCount = aDooberDataList.Count;
		switch (doobersCount) {
			case 0:
				return;
			case 1:
				SpawnDoober(aTargetPosition, aDooberDataList[0], true);
				break;
			default:
				List<DooberCreationData> flattenDoobers = FlattenDoobers(aDooberDataList);
				StartCoroutine(SpawnDoobersCoroutine(aTargetPosition, flattenDoobers));
				break;
		}
	}

	public void CollectAllDoobers()
	{
		mActiveDooberList.ForEach((Doober doober) => doober.Collect());
	}

	/// <summary>
	/// Creates every doober first, so all their save records exist at once, then reveals them one
	/// per DelayBetweenSpawns.
	/// </summary>
	IEnumerator SpawnDoobersCoroutine(Vector3 aTargetPosition, IList<DooberCreationData> aDooberDataList)
	{
		aTargetPosition.y = 0.0f;

		var dooberList = new List<Doober>();

		int length = aDooberDataList.Count;
		for (int i = 0;i < length;++i) {
			var doober = CreateDoober(aTargetPosition, aDooberDataList[i]);
			dooberList.Add(doober);
		}

		for (int i = 0; i < length; ++i) {
			var doober = dooberList[i];
			
			doober.gameObject.SetActive(true);

			// Same per-type setup as the single-doober overload.
			if (aDooberDataList[i].Type == EDooberType.SickGuyEventMedication) {
                doober.IsAutoCollected =  false;
                doober.GetComponent<ClickDetector>().SelectionOrder = EInputSelectionOrder.Troublemaker;
				doober.GetComponent<SphereCollider>().radius = SickGuyEventMedicationColliderRadius;

				doober.transform.position += SickGuyEventMedicationDooberSpawnOffset;
				doober.transform.localScale = SickGuyEventMedicationDooberScale;
            } else {
				doober.transform.localScale = Vector3.one;
						
				// Directions alternate: indexes 0, 2 and 4 throw true, 1 and 3 throw false.
				doober.Throw(i % 2 == 0);
			}

			yield return mSuspensionBetweenSpawns;
		}
	}

	/// <summary>
	/// Returns a doober to the pool without collecting it. Its entry in the id map and its save
	/// record are left in place.
	/// </summary>
	public void DestroyDoober(Doober aDoober)
	{
		aDoober.Collected -= OnDooberCollected;
		aDoober.Reset();
		mActiveDooberList.Remove(aDoober);
		PoolManager.Instance.DooberPool.ReleaseInstance(aDoober.gameObject);
	}

	/// <summary>
	/// Runs when a world doober is collected. It is replaced by a HUD doober at the same screen
	/// spot and returned to the pool. The reward waits until OnDooberDestinationReached.
	/// </summary>
	private void OnDooberCollected(Doober aDoober)
	{
		aDoober.Collected -= OnDooberCollected;
		mActiveDooberList.Remove(aDoober);

		
		SpriteHudDoober hudDoober = SpawnHudDoober(aDoober);
		hudDoober.DestinationReached += OnDooberDestinationReached;
		hudDoober.Initialize(aDoober);
		Transform destination = GetDooberDestination(hudDoober.Type);

		hudDoober.MoveToDestination(destination);
		mActiveHudDooberList.Add(hudDoober);

		PoolManager.Instance.DooberPool.ReleaseInstance(aDoober.gameObject);
	}

	/// <summary>
	/// Runs when a HUD doober reaches its target. Its save record is looked up by unique id (the
	/// indexer throws if there is none) and removed from the save list and the map, then the reward
	/// is granted. Quantity comes from the HUD doober and SpecificId from the record. Types without
	/// a case, such as PhoneNumber, still lose their record and are released.
	/// </summary>
	private void OnDooberDestinationReached(HudDoober aHudDoober)
	{
		aHudDoober.DestinationReached -= OnDooberDestinationReached;
		int dooberUniqueId = aHudDoober.UniqueId;
		DooberSaveData dooberSaveData =  mDooberToSaveDataMap[dooberUniqueId];

		mDooberSaveDataList.Remove(dooberSaveData);
		mDooberToSaveDataMap.Remove(dooberUniqueId);
		mActiveHudDooberList.Remove(aHudDoober);

		var rewardData = new RewardData();
		switch (aHudDoober.Type) {
			case EDooberType.SoftCurrency:
				rewardData.Type = ERewardType.SoftCurrency;
				rewardData.Quantity = aHudDoober.Quantity;
				MonoSingleton<RewardModule>.Instance.GiveSoftCurrencyReward(rewardData);
				break;
			case EDooberType.HardCurrency:
				rewardData.Type = ERewardType.HardCurrency;
				rewardData.Quantity = aHudDoober.Quantity;
				MonoSingleton<RewardModule>.Instance.GiveHardCurrencyReward(rewardData);
				break;
			case EDooberType.Decoration:
				rewardData.Type = ERewardType.Decoration;
				rewardData.Quantity = aHudDoober.Quantity;
				// A SpecificId of 0 means a random decoration is chosen now, at collection time.
				rewardData.SpecificId = dooberSaveData.SpecificId == 0 ? MonoSingleton<RewardModule>.Instance.GetRandomDecoration() : dooberSaveData.SpecificId;
				MonoSingleton<RewardModule>.Instance.GiveDecorationBoothReward(rewardData);
				break;
            case EDooberType.SuperfanButton:
                rewardData.Type = ERewardType.SuperfanButton;
                rewardData.Quantity = aHudDoober.Quantity;
				rewardData.SpecificId = dooberSaveData.SpecificId;
                MonoSingleton<RewardModule>.Instance.GiveReward(rewardData, false);
                break;
            case EDooberType.ConBag:
				rewardData.Type = ERewardType.ConBag;
				rewardData.Quantity = aHudDoober.Quantity;
				rewardData.SpecificId = dooberSaveData.SpecificId;
                MonoSingleton<RewardModule>.Instance.GiveConBagReward(rewardData, false);
                break;
            case EDooberType.GoldenConBag:
                rewardData.Type = ERewardType.GoldenConBag;
                rewardData.Quantity = aHudDoober.Quantity;
				rewardData.SpecificId = dooberSaveData.SpecificId;
                MonoSingleton<RewardModule>.Instance.GiveConBagReward(rewardData, true);
                break;
			case EDooberType.Experience:
				rewardData.Type = ERewardType.Experience;
				rewardData.Quantity = aHudDoober.Quantity;
				MonoSingleton<RewardModule>.Instance.GiveExperienceReward(rewardData);
				break;
			case EDooberType.ThemeBooth:
				rewardData.Type = ERewardType.ThemeBooth;
				rewardData.Quantity = aHudDoober.Quantity;
				rewardData.SpecificId = dooberSaveData.SpecificId;
				MonoSingleton<RewardModule>.Instance.GiveReward(rewardData, false);
				break;
			// Medication gives no RewardData. It counts toward the first GameEvent5 if one is
			// running, and is otherwise dropped.
			case EDooberType.SickGuyEventMedication:
				var gameEvent = MonoSingleton<GameEventModule>.Instance.GetFirstGameEvent<GameEvent5>();
				
				if (gameEvent != null) {
					gameEvent.CollectMedication();
				}
				break;
			case EDooberType.Collectible:
				rewardData.Type = ERewardType.Collectible;
				rewardData.Quantity = aHudDoober.Quantity;
				rewardData.SpecificId = dooberSaveData.SpecificId;
				// A doober carries no condition: it is drawn here, as a con bag draws it.
				MonoSingleton<CollectibleModule>.Instance.RandomizeCollectibleReward(rewardData);
				MonoSingleton<RewardModule>.Instance.GiveReward(rewardData, false);
				break;
			case EDooberType.DamnBigCakeSlice:
				rewardData.Type = ERewardType.DamnBigCakeSlice;
				rewardData.Quantity = aHudDoober.Quantity;
				rewardData.SpecificId = dooberSaveData.SpecificId;
				MonoSingleton<RewardModule>.Instance.GiveReward(rewardData, false);
break;
		}

		// Every path ends here, so the HUD doober always goes back to its pool.
		PoolManager.Instance.DooberHUDPool.ReleaseInstance(aHudDoober.gameObject);
	}

	/// <summary>
	/// Converts the world doober's position to a screen point using the main camera. If there is
	/// none it falls back to Camera.current, then the first camera; with no camera at all it uses
	/// the screen origin. That point is mapped into the showdown canvas with the showdown HUD
	/// camera. The doober is parented to the canvas without keeping world position, so the anchored
	/// position alone places it.
	/// </summary>
	private SpriteHudDoober SpawnHudDoober(Doober aDoober)
	{
		RData dooberHudRData = MonoSingleton<ResourceModule>.Instance.Doober.GetDooberHudRData(aDoober.SaveData.Type);
		GameObject hudDoober = PoolManager.Instance.DooberHUDPool.GetInstance(dooberHudRData, null);
		Camera currentCamera = Camera.main;
		if (currentCamera == null) {
			currentCamera = Camera.current;
		}
		if (currentCamera == null && Camera.allCamerasCount > 0) {
			currentCamera = Camera.allCameras[0]; 
		}

		Vector3 doobetHudScreenSpacePosition = Vector3.zero;
		if (currentCamera != null) {
			doobetHudScreenSpacePosition = currentCamera.WorldToScreenPoint(aDoober.transform.position);
		}
		doobetHudScreenSpacePosition.z = 0;
		Vector2 doobetHudViewPortPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(mShowdownHudView.CanvasRectTransform, doobetHudScreenSpacePosition, mShowdownHudCamera, out doobetHudViewPortPosition);

		hudDoober.transform.SetParent(mShowdownHudView.CanvasRectTransform, false);
		hudDoober.GetComponent<RectTransform>().anchoredPosition = doobetHudViewPortPosition;

		return hudDoober.GetComponent<SpriteHudDoober>();
	}

	/// <summary>
	/// Reads the RewardAttribute on the reward type. Types without one map to None, which the spawn
	/// methods reject.
	/// </summary>
	public static EDooberType RewardToDooberType(ERewardType aRewardType)
	{
		var rewardAttribute = aRewardType.GetAttributeExt<RewardAttribute>();
		return (rewardAttribute == null) ? EDooberType.None : rewardAttribute.DooberType;
	}

	/// <summary>
	/// Returns null when the resource module has no data for the type. Otherwise a pooled instance
	/// is taken at the target plus InitialSpawnOffset and parented under this module without
	/// keeping its world position.
	/// </summary>
	private GameObject CreateDooberGameObject(EDooberType aDooberType, Vector3 aTargetPosition)
	{
		RData dooberRData = MonoSingleton<ResourceModule>.Instance.Doober.GetDooberRData(aDooberType);
		if (RData.IsNullOrEmpty(dooberRData)) {
			return null;
		}

		Vector3 dooberPosition = aTargetPosition + InitialSpawnOffset;

		var doober = PoolManager.Instance.DooberPool.GetInstance(dooberRData, dooberPosition, Quaternion.identity, null);
		doober.transform.SetParent(transform, false);
		
		return doober;
	}

	/// <summary>
	/// Drains the input list from the front, so the caller's list ends empty. None entries are
	/// dropped. Entries of a mergeable type add their quantity into the first entry of that type,
	/// which is the caller's own object, mutated. Other entries stay separate. Example, if
	/// SoftCurrency is mergeable: [SoftCurrency 10, Experience 5, SoftCurrency 15] becomes
	/// [SoftCurrency 25, Experience 5].
	/// </summary>
	private static List<DooberCreationData> FlattenDoobers(IList<DooberCreationData> aDooberCreationDataList)
	{
		var flattenedDoobers = new List<DooberCreationData>();

		while (aDooberCreationDataList.Count > 0) {
			var toAdd = aDooberCreationDataList[0];
			if (toAdd.Type != EDooberType.None) {
				var doobAttribute = toAdd.Type.GetAttributeExt<DooberAttribute>();
				if (doobAttribute.IsMergeable) {
					var existing = flattenedDoobers.Find((doober) => doober.Type == toAdd.Type);
					if (existing == null) {
						flattenedDoobers.Add(toAdd);
					} else {
						existing.Quantity += toAdd.Quantity;
					}
				} else {
					flattenedDoobers.Add(toAdd);
				}
			}

			aDooberCreationDataList.RemoveAt(0);
		}

		return flattenedDoobers;
	}

	/// <summary>
	/// Chooses the HUD transform each type flies to. The cellphone types use the view found the
	/// first time the cellphone HUD was displayed. Unknown types log an error and get null.
	/// </summary>
	private Transform GetDooberDestination(EDooberType aDooberType)
	{
		switch (aDooberType) {
			case EDooberType.Experience:
				return mShowdownHudView.LevelHudDooberTargetTransform;
			case EDooberType.SoftCurrency:
				return mShowdownHudView.SoftCurrencyDooberTargetTransform;
			case EDooberType.HardCurrency:
				return mShowdownHudView.HardCurrencyDooberTargetTransform;
			case EDooberType.ConBag:
			case EDooberType.GoldenConBag:
				return mShowdownHudView.transform;
			case EDooberType.PhoneNumber:
			case EDooberType.BourbonBall:
			case EDooberType.BobbieRoomKey:
			case EDooberType.DamnBigCakeSlice:
				return mCellphoneHudView.MissionsButton.transform;
			case EDooberType.Collectible:
				return mShowdownHudView.CollectibleOfficeButton.transform;
			case EDooberType.Decoration:
			case EDooberType.ThemeBooth:
				return mShowdownHudView.HudLevelEditor;
			case EDooberType.SuperfanButton:
				return mShowdownHudView.HumanResources;
			case EDooberType.SickGuyEventMedication:
				var gameEvent = MonoSingleton<GameEventModule>.Instance.GetFirstGameEvent<GameEvent5>();
				// Falls back to the showdown HUD root when no GameEvent5 is running.
				return gameEvent != null ? gameEvent.MedicationCounter.transform : mShowdownHudView.transform;
			default:
				string error = string.Format("Invalid Doober type '{0}'.", aDooberType);
				Logger.Log(error, ELogLevel.Error);
				return null;
		}
	}
}
