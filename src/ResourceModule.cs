/// <summary>
/// Gives other code one access point to eighteen resource provider components. When the module
/// becomes ready, each provider is looked up once with GetComponent and cached in a property with a
/// private setter, so callers read the stored reference instead of searching again. Every property
/// stays null until OnModuleReady runs, because the constructor sets nothing. When template files
/// are updated, only the NPC provider is told to rebuild its template cache. The destroy and
/// save-unload hooks do nothing.
/// </summary>
public class ResourceModule : AbstractModule<ResourceModule> {
	public ResourceModule() {}
	
	public SuperfanResourcesProvider Superfan { get; private set; }
	public VIPResourcesProvider Vip { get; private set; }
	public NpcResourcesProvider Npc { get; private set; }
	public StaffResourcesProvider Staff { get; private set; }
	public CrowdResourcesProvider Crowd { get; private set; }
	public GameEventResourcesProvider GameEvent { get; private set; }
	public CritterResourcesProvider Critter { get; private set; }
	public EnemyResourcesProvider Enemy { get; private set; }
	public CombatResourcesProvider Combat { get; private set; }
	public BoothResourcesProvider Booth { get; private set; }
	public BubbleResourcesProvider Bubble { get; private set; }
	public DooberResourcesProvider Doober { get; private set; }
	public TutorialResourcesProvider Tutorial { get; private set; }
	public ConventionResourcesProvider Convention { get; private set; }
	public UIResourcesProvider Ui { get; private set; }
	public SoundResourcesProvider Sound { get; private set; }
	public BusResourcesProvider Bus { get; private set; }
	public CollectibleResourceProvider Collectible { get; private set; }

	protected override void Destroy() {
	}

	/// <summary>
	/// Each lookup is independent of the others, so the assignments can run in any order.
	/// </summary>
	protected override void OnModuleReady() {
		Superfan = GetComponent<SuperfanResourcesProvider>();
		Vip = GetComponent<VIPResourcesProvider>();
		Npc = GetComponent<NpcResourcesProvider>();
		Staff = GetComponent<StaffResourcesProvider>();
		Crowd = GetComponent<CrowdResourcesProvider>();
		GameEvent = GetComponent<GameEventResourcesProvider>();
		Critter = GetComponent<CritterResourcesProvider>();
		Enemy = GetComponent<EnemyResourcesProvider>();
		Combat = GetComponent<CombatResourcesProvider>();
		Booth = GetComponent<BoothResourcesProvider>();
		Bubble = GetComponent<BubbleResourcesProvider>();
		Doober = GetComponent<DooberResourcesProvider>();
		Tutorial = GetComponent<TutorialResourcesProvider>();
		Convention = GetComponent<ConventionResourcesProvider>();
		Ui = GetComponent<UIResourcesProvider>();
		Sound = GetComponent<SoundResourcesProvider>();
		Bus = GetComponent<BusResourcesProvider>();
		Collectible = GetComponent<CollectibleResourceProvider>();
	}

	protected override void OnTemplateFilesUpdated() {
		// OnModuleReady must already have run, or Npc is still null at this point.
		Npc.CacheTemplates();
	}

	protected override void OnSaveStateUnloaded() {
		
	}
}
