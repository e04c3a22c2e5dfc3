/*
 * Sets up and runs a convention floor of booths in a Unity scene. Setup first loads the booth
 * prefabs it needs: only the first booth of a new save, or every booth in the active save. It then
 * instantiates each booth's container, applies the template values and registers it with the
 * editor module. A looping coroutine started in OnStart plays a voice line for a random generic
 * booth every 25 to 30 seconds. Only one preview load runs at a time, and public events pass on
 * booth list, selection and placement changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.booth.type;
using BelmeZa;
using UnityEngine;

public class ConventionComponent : AbstractConventionComponent
{
	/// <summary>
	/// Assigned in Awake, so it refers to whichever instance woke last.
	/// </summary>
	public static ConventionComponent Instance;

	/// <summary>
	/// Visual prefab that CreateFirstWrayBoothCoroutine loads and parents under the Wray booth
	/// container when a new save is set up.
	/// </summary>
	[SerializeField]
	private RData m_WrayBoothRData;

	public ShowdownHUDComponent ShowdownHUDComponent;

	/// <summary>
	/// Becomes true only at the end of SetupCoroutine for an existing save; the new-save path
	/// returns before that line, so this class never sets it there.
	/// </summary>
	public bool IsConventionReady
	{
		get;
		private set;
	}

	public List<BoothController> Booths
	{
		get;
		set;
	}

	/// <summary>
	/// Kept so Destroy can stop the endless voice-over loop.
	/// </summary>
	private IEnumerator mBoothAppreciationVOCoroutine;

	/// <summary>
	/// Non-null while a preview load runs; PreloadPreviewCoroutine clears it on completion so a
	/// later call doesn't try to stop a finished routine.
	/// </summary>
	private Coroutine mPreloadPreviewCoroutine;

	public event Action<BoothController> OnAddBoothToList;

	public event Action<BoothController> OnRemoveBoothFromList;

	public event Action<BoothController> OnUnSelectBooth;

	public event Action<BoothController> OnBoothChangedPlace;

	protected override void Destroy()
	{
		if (mBoothAppreciationVOCoroutine != null)
		{
			StopCoroutine(mBoothAppreciationVOCoroutine);
		}
		// Unsubscription is skipped when the editor module reports it is not instantiated.
		if (ConventionEditorModule.IsInstantiated)
		{
			ConventionEditorModule.Instance.UnselectConventionFloorObject -= OnUnSelectBoothDelegate;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	protected override void OnStart()
	{
		IsReady = true;
		// Paired with the unsubscription in Destroy.
		ConventionEditorModule.Instance.UnselectConventionFloorObject += OnUnSelectBoothDelegate;
		mBoothAppreciationVOCoroutine = PlayBoothAppreciationVO();
		StartCoroutine(mBoothAppreciationVOCoroutine);
	}

	private IEnumerator PlayBoothAppreciationVO()
	{
		while (true)
		{
			// The 25 to 30 second wait is measured in the Convention time context of TimeModule.
			yield return TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, UnityEngine.Random.Range(25f, 30f));
			// Only Generic booths are candidates; when no booth comes back, the loop just waits
			// for the next round.
			BoothController targetBooth = Booths.FindAll((BoothController booth) => booth.BoothType == EBoothType.Generic).Random();
			if (!(targetBooth == null))
			{
				ConManAudioManager.Instance.PlayVoiceOver(GetBoothAppreciationVO(targetBooth.BoothTheme), 1f);
			}
		}
	}

	/// <summary>
	/// Fantasy, SciFi, Horror and Supers each have their own clip key; any other theme falls
	/// through to the exhibitor clip.
	/// </summary>
	private static string GetBoothAppreciationVO(EBoothTheme aTheme)
	{
		switch (aTheme)
		{
		case EBoothTheme.Fantasy:
			return "generic_male_fantasy_appreciation";
		case EBoothTheme.SciFi:
			return "generic_male_scifi_appreciation";
		default:
			if (aTheme == EBoothTheme.Horror)
			{
				return "generic_male_horror_appreciation";
			}
			if (aTheme == EBoothTheme.Supers)
			{
				return "generic_male_super_appreciation";
			}
			break;
		}
		return "generic_male_exhibitor_appreciation";
	}

	public override void OnConventionReady()
	{
	}

	private void PreloadBoothList(List<BoothData> aBoothList, Action aCallback)
	{
		// Each saved entry is matched to the template with the same reference identifier, turning
		// save data into templates for PreloadBoothCoroutine.
		List<AbstractBooth> templateList = TemplateManager.Instance.GetTemplateListByType<AbstractBooth>();
		StartCoroutine(PreloadBoothCoroutine(aBoothList.CreateList((BoothData booth) => templateList.Find((AbstractBooth template) => template.referenceId == booth.ReferenceIdentifier)), aCallback));
	}

	public void PreloadBoothList(List<AbstractBooth> aBoothList, Action aCallback)
	{
		StartCoroutine(PreloadBoothCoroutine(aBoothList, aCallback));
	}

	private void PreloadBooth(AbstractBooth aBooth, Action aCallback)
	{
		StartCoroutine(PreloadBoothCoroutine(new List<AbstractBooth>
		{
			aBooth
		}, aCallback));
	}

	/// <summary>
	/// Starts one Load per booth prefab, whether or not it is already loaded, waits through
	/// MultiRoutine for all of them, then calls the callback.
	/// </summary>
	private IEnumerator PreloadBoothCoroutine(List<AbstractBooth> aBoothList, Action aCallback)
	{
		List<Coroutine> loadinBoothList = aBoothList.CreateList((AbstractBooth booth) => ResourceModule.Instance.Booth.GetBoothPrefabRData(booth.referenceString).Load());
		yield return MultiRoutine.StartCoroutines(this, loadinBoothList.GetEnumerator());
		aCallback();
	}

	public void PreloadPreviewList(List<AbstractBooth> aBoothList, Action aCallback)
	{
		// A new request stops the pending preview load, so the stopped request's callback never
		// runs.
		if (mPreloadPreviewCoroutine != null)
		{
			StopCoroutine(mPreloadPreviewCoroutine);
		}
		mPreloadPreviewCoroutine = StartCoroutine(PreloadPreviewCoroutine(aBoothList, aCallback));
	}

	public void PreloadPreview(AbstractBooth aBooth, Action aCallback)
	{
		if (mPreloadPreviewCoroutine != null)
		{
			StopCoroutine(mPreloadPreviewCoroutine);
		}
		mPreloadPreviewCoroutine = StartCoroutine(PreloadPreviewCoroutine(new List<AbstractBooth>
		{
			aBooth
		}, aCallback));
	}

	private IEnumerator PreloadPreviewCoroutine(List<AbstractBooth> aBoothList, Action aCallback)
	{
		List<RData> previewList = aBoothList.CreateList((AbstractBooth booth) => ResourceModule.Instance.Booth.GetBoothPreviewRData(booth.referenceString));
		// Only previews that are not loaded yet are queued.
		List<Coroutine> loadingQueue = previewList.CreateList((RData rdata) => !rdata.IsLoaded, (RData rdata) => rdata.Load());
		yield return MultiRoutine.StartCoroutines(this, loadingQueue.GetEnumerator());
		mPreloadPreviewCoroutine = null;
		aCallback();
	}

	public void Setup(Action aCallback)
	{
		// The heavy setup runs only after the preload callback fires, so SetupCoroutine can rely
		// on the prefabs being loaded.
		Action preloadCallback = delegate
		{
			StartCoroutine(SetupCoroutine(aCallback));
		};
		if (SaveModule.Instance.IsNewSaveState)
		{
			List<AbstractBooth> allAbstractBooths = TemplateManager.Instance.GetTemplateListByType<AbstractBooth>();
			// A new save needs only the Wray booth prefab; an existing save preloads every saved
			// booth.
			PreloadBooth(allAbstractBooths.Find((AbstractBooth template) => template.referenceId == BoothController.WrayBoothReferenceId), preloadCallback);
		}
		else
		{
			PreloadBoothList(SaveModule.Instance.ActiveSaveState.BoothList, preloadCallback);
		}
	}

	public BoothController GetBoothByUniqueId(int aUniqueId)
	{
		// Returns the first booth whose floor object has that unique id, or null when none
		// matches.
		return Booths.Find((BoothController x) => x.FloorObject.UniqueId == aUniqueId);
	}

	/// <summary>
	/// Returns the first booth in list order that is a built VIP booth with a VIPSystem that is not
	/// the Wray booth and has no assigned VIP, or null.
	/// </summary>
	public BoothController GetFreeVipBooth()
	{
		for (int count = Booths.Count, i = 0; i < count; i++)
		{
			BoothController boothController = Booths[i];
			if (!boothController.IsVipBooth || !boothController.FloorObject.IsBuilt)
			{
				continue;
			}
			VIPSystem vipSystem = boothController.GetComponent<VIPSystem>();
			if (!(vipSystem == null) && !vipSystem.IsWrayBooth && !(vipSystem.AssignedVIP != null))
			{
				return boothController;
			}
		}
		return null;
	}

	private IEnumerator SetupCoroutine(Action aCallback)
	{
		// Unlike the preload step, only non-null, enabled templates are searched here.
		List<AbstractBooth> allAbstractBooths2=TemplateManager.Instance.GetTemplateListByType<AbstractBooth>().FindAll((AbstractBooth template) => template != null && template.enabled);
		if (SaveModule.Instance.IsNewSaveState)
		{
			CreateFirstWrayBooth(aCallback, allAbstractBooths2.Find((AbstractBooth x) => x.referenceId == BoothController.WrayBoothReferenceId));
			yield break;
		}
		// Each container prefab type is loaded in turn, and only if it is not loaded yet.
		RData rConventionItem = ResourceModule.Instance.Booth.RegularBoothRData;
		if (!rConventionItem.IsLoaded)
		{
			yield return rConventionItem.Load();
		}
		RData rConventionFood = ResourceModule.Instance.Booth.FoodBoothRData;
		if (!rConventionFood.IsLoaded)
		{
			yield return rConventionFood.Load();
		}
		RData rConventionToilet = ResourceModule.Instance.Booth.ToiletBoothRData;
		if (!rConventionToilet.IsLoaded)
		{
			yield return rConventionToilet.Load();
		}
		RData rConventionGarbageBin = ResourceModule.Instance.Booth.GarbageBoothRData;
		if (!rConventionGarbageBin.IsLoaded)
		{
			yield return rConventionGarbageBin.Load();
		}
		RData rConventionVipBooth = ResourceModule.Instance.Booth.VipBoothRData;
		if (!rConventionVipBooth.IsLoaded)
		{
			yield return rConventionVipBooth.Load();
		}
		RData rConventionDecorationBooth = ResourceModule.Instance.Booth.DecorationBoothRData;
		if (!rConventionDecorationBooth.IsLoaded)
		{
			yield return rConventionDecorationBooth.Load();
		}
		Dictionary<BoothData, AbstractBooth> dataToTemplateDictionary = new Dictionary<BoothData, AbstractBooth>();
		Dictionary<BoothData, RData> dataToRDataDictionary = new Dictionary<BoothData, RData>();

		// Records each saved booth's template and prefab RData. A prefab shared by several entries
		// is loaded once: later entries find it already in dataToRDataDictionary and return null,
		// which CreateListNonNull drops. For example, three saved booths where two share a prefab
		// give two coroutines. Dictionary.Add throws if the same BoothData appears twice.
		List<Coroutine> loadingQueue = SaveModule.Instance.ActiveSaveState.BoothList.CreateListNonNull((BoothData data) =>
		{
			AbstractBooth template = allAbstractBooths2.Find((AbstractBooth x) => x.referenceId == data.ReferenceIdentifier);
			dataToTemplateDictionary.Add(data, template);
			RData rdata = ResourceModule.Instance.Booth.GetBoothPrefabRData(template.referenceString);
			bool isAlreadyLoading = rdata.IsLoaded || dataToRDataDictionary.ContainsValue(rdata);
			dataToRDataDictionary.Add(data, rdata);
			Coroutine result = ((!isAlreadyLoading) ? rdata.Load() : null);
			return result;
		});
		// MultiRoutine is skipped when every prefab is already loaded.
		if (loadingQueue.Count > 0)
		{
			yield return MultiRoutine.StartCoroutines(this, loadingQueue.GetEnumerator());
		}
		// Instantiation waits until all loads finish, because SetupConventionObjectFromTemplate
		// reads each RData target.
		SaveModule.Instance.ActiveSaveState.BoothList.ForEach(delegate(BoothData data)
		{
			SetupConventionObjectFromTemplate(dataToRDataDictionary[data], dataToTemplateDictionary[data], data);
		});
		// Decoration buffers are set up only after every saved booth has been created.
		Booths.ForAll((BoothController booth) => booth.BoothType == EBoothType.Decoration, delegate(BoothController booth)
		{
			((DecorationController)booth).InitializeBufferList();
		});
		// The callback runs before IsConventionReady turns true.
		aCallback();
		IsConventionReady = true;
	}

	private void CreateFirstWrayBooth(Action aCallback, AbstractBooth template)
	{
		StartCoroutine(CreateFirstWrayBoothCoroutine(aCallback, template));
	}

	private IEnumerator CreateFirstWrayBoothCoroutine(Action aCallback, AbstractBooth template)
	{
		RData wrayBoothContainer = ResourceModule.Instance.Booth.WrayBoothRData;
		if (!(wrayBoothContainer.IsLoaded ? true : false))
		{
			yield return wrayBoothContainer.Load();
		}
		if (!(m_WrayBoothRData.IsLoaded ? true : false))
		{
			yield return m_WrayBoothRData.Load();
		}
		// The container comes from the shared Wray container prefab, and the visual is parented
		// with worldPositionStays false so it keeps its local placement.
		GameObject container = ((GameObject)wrayBoothContainer.target).Instantiate();
		BoothController boothController = container.GetComponent<BoothController>();
		boothController.SetTemplate(template);
		ConventionFloorObject floorObject = container.GetComponent<ConventionFloorObject>();
		floorObject.Template = template;
		// The same fresh id goes into the save data and the editor registration below.
		floorObject.UniqueId = SaveUtil.GetUniqueId();
		GameObject go = UnityEngine.Object.Instantiate((GameObject)m_WrayBoothRData.target);
		go.transform.SetParent(container.transform, false);
		if (boothController.Merchand != null)
		{
			boothController.Merchand.UnitPrice = template.incomePerSale;
			// MaxMoney is maximumSales times incomePerSale, e.g. 10 sales at 5 each gives 50.
			boothController.Merchand.MaxMoney = template.maximumSales * template.incomePerSale;
		}
		BoothData boothData = new BoothData
		{
			UniqueId = floorObject.UniqueId,
			ReferenceIdentifier = BoothController.WrayBoothReferenceId,
			IsBuilt = true
		};
		boothController.SetSaveData(boothData);
		// Without a template the callback still runs, but the booth is not registered with the
		// editor module.
		if (template == null)
		{
			aCallback();
			yield break;
		}
		boothController.FetchBoothProperties();
		ConventionEditorModule.Instance.AddNewConventionObjectFromSave(container, floorObject.UniqueId, boothData);
		aCallback();
	}

	private static void SetupConventionObjectFromTemplate(RData aConventionItemRData, AbstractBooth aBoothTemplate, BoothData aBoothData)
	{
		RData containerRData;
		// The Wray booth has its own container; other booths get a container by their template's
		// booth type, cast through byte to EBoothType.
		if (aBoothTemplate.referenceId == BoothController.WrayBoothReferenceId)
		{
			containerRData = ResourceModule.Instance.Booth.WrayBoothRData;
		}
		else
		{
			containerRData = ResourceModule.Instance.Booth.GetContainerRDataFromType((EBoothType)(byte)aBoothTemplate.boothType);
		}
		GameObject container = (containerRData.target as GameObject).Instantiate();
		GameObject boothVisual = UnityEngine.Object.Instantiate((GameObject)aConventionItemRData.target);
		boothVisual.transform.SetParent(container.transform, false);
		container.GetComponent<ConventionFloorObject>().Template = aBoothTemplate;
		container.GetComponent<ConventionFloorObject>().UniqueId = aBoothData.UniqueId;
		BoothController boothController = container.GetComponent<BoothController>();
		boothController.SetTemplate(aBoothTemplate);
		boothController.SetSaveData(aBoothData);
		boothController.FetchBoothProperties();
		if (boothController.Merchand != null)
		{
			boothController.Merchand.UnitPrice = aBoothTemplate.incomePerSale;
			boothController.Merchand.MaxMoney = aBoothTemplate.maximumSales * aBoothTemplate.incomePerSale;
			if (boothController.Template.referenceId == BoothController.WrayBoothReferenceId)
			{
				// For the Wray booth, price and cap scale with user level, e.g. level 3 with
				// incomePerSale 5 and maximumSales 10 gives UnitPrice 15 and MaxMoney 150.
				boothController.Merchand.UnitPrice *= InventoryModule.Instance.UserLevel;
				boothController.Merchand.MaxMoney *= InventoryModule.Instance.UserLevel;
			}
		}
		if (boothController.VisitorsSystem != null)
		{
			boothController.VisitorsSystem.Capacity = aBoothTemplate.attendeeCapacity;
		}
		Health health = container.GetComponent<Health>();
		if (health != null)
		{
			// Both health values start at the template's full health; Generic booths then get
			// their saved share below.
			health.CurrentHealth = (health.MaximumHealth = aBoothTemplate.health);
		}
		VisitorsSystem visitorsSystem = container.GetComponent<VisitorsSystem>();
		if (visitorsSystem != null)
		{
			visitorsSystem.VisitTimeLimitInSeconds = (int)aBoothTemplate.timeSpentAtBooth;
		}
		switch ((EBoothType)(byte)aBoothTemplate.boothType)
		{
		case EBoothType.Generic:
			// Restores saved damage, e.g. NormalizedHealth 0.5 with template health 200 gives 100.
			container.GetComponent<Health>().CurrentHealth = aBoothData.NormalizedHealth * aBoothTemplate.health;
			break;
		case EBoothType.Toilet:
			container.GetComponent<ToiletController>().SetValue((ToiletBooth)aBoothTemplate);
			break;
		case EBoothType.GarbageBin:
			container.GetComponentInChildren<GarbageBin>().Initialize((GarbageBinBooth)aBoothTemplate);
			break;
		}
		// The booth is registered from its save data before its bank is restored.
		ConventionEditorModule.Instance.AddNewConventionObjectFromSave(container, aBoothData);
		// The bank holds the saved sales again, then what the booth sold while the game was away.
		if (boothController.Merchand != null)
		{
			boothController.SetupOriginalBank();
			boothController.CalculateOfflineSale();
		}
	}

	/// <summary>
	/// The relay methods raise their event only when something is subscribed.
	/// </summary>
	public void AddBoothToListDelegate(BoothController aBooth)
	{
		if (this.OnAddBoothToList != null)
		{
			this.OnAddBoothToList(aBooth);
		}
	}

	public void RemoveBoothFromListDelegate(BoothController aBooth)
	{
		if (this.OnRemoveBoothFromList != null)
		{
			this.OnRemoveBoothFromList(aBooth);
		}
	}

	/// <summary>
	/// Subscribed in OnStart to the editor module's unselect event and passes the booth on to
	/// OnUnSelectBooth listeners.
	/// </summary>
	public void OnUnSelectBoothDelegate(BoothController aBooth)
	{
		if (this.OnUnSelectBooth != null)
		{
			this.OnUnSelectBooth(aBooth);
		}
	}

	public void OnBoothChangedPlaceDelegate(BoothController aBooth)
	{
		if (this.OnBoothChangedPlace != null)
		{
			this.OnBoothChangedPlace(aBooth);
		}
	}

	/// <summary>
	/// Counts the amount as free soft currency in analytics, adds it to the inventory and tells the
	/// HUD the cash changed.
	/// </summary>
	public void UpdateConventionMoney(int aMoney)
	{
		UpdateFreeCurrencyEarnedAnalytic(ECurrencyType.Soft, aMoney);
		InventoryModule.Instance.SoftCurrency.Add(aMoney);
		ShowdownHUDComponent.OnUserCashAmountModified();
	}

	private void UpdateFreeCurrencyEarnedAnalytic(ECurrencyType aType, int aQuantity)
	{
		// Any currency type other than Soft or Hard leaves analytics unchanged.
		switch (aType)
		{
		case ECurrencyType.Soft:
			AnalyticsManager.Instance.SavedData.SoftCurrencyEarnedFree += aQuantity;
			break;
		case ECurrencyType.Hard:
			AnalyticsManager.Instance.SavedData.HardCurrencyEarnedFree += aQuantity;
			break;
		}
	}
}
