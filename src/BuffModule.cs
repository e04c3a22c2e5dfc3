/*
 * Tracks active buffs and fever-mode state for the game. Once the module is ready, it grabs the
 * FeverModeController and the FeverModeActivator components on its GameObject and hooks save
 * loading and saving. Template updates reload Configuration and refresh each fever component. Each
 * activated buff becomes a child GameObject whose component type is named after the buff's
 * reference id, with MultiplierBuff as the fallback. Buffs are kept in a map keyed by EBuff, so
 * only one instance per id is active, and activation and deactivation raise events.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.buff.configuration;
using com.garrarel.conman.buff.type;
using BelmeZa;

public class BuffModule : ConfigurableModule<BuffModule, BuffConfiguration> {

    #region Properties

    public com.garrarel.conman.buff.configuration.BuffConfiguration Configuration { get; private set; }
    public FeverModeController FeverModeController { get; private set; }

    /// <summary>
    /// The indices follow the order GetComponents returned the activators. All three properties
    /// need at least three activators attached.
    /// </summary>
    public FeverModeActivator WrayBoothFeverModeActivator {
        get {
            return feverModeActivators[0];
        }
    }

    public FeverModeActivator OrganicSausageFeverModeActivator {
        get {
            return feverModeActivators[1];
        }
    }

    public FeverModeActivator BigDamnCakeFeverModeActivator {
        get {
            return feverModeActivators[2];
        }
    }

    /// <summary>
    /// Only ids 61 and 62 map to an activator; any other id yields null.
    /// </summary>
    public FeverModeActivator GetFeverModeActivator(int buffReferenceId) {
        switch (buffReferenceId) {
            case 61: return OrganicSausageFeverModeActivator;
            case 62: return BigDamnCakeFeverModeActivator;
        }

        return null;
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Holds at most one live buff per EBuff. It is filled and emptied only by ActivateBuff and
    /// DeactivateBuff.
    /// </summary>
    private readonly Dictionary<EBuff, AbstractBuff> mActiveBuffsMap = new Dictionary<EBuff, AbstractBuff>(4);
    private FeverModeActivator[] feverModeActivators;

    #endregion

    #region Events

    /// <summary>
    /// BuffActivated passes the template's referenceId and multiplier; BuffDeactivated passes the
    /// numeric EBuff value.
    /// </summary>
    public event Action<int, double> BuffActivated;
    public event Action<int> BuffDeactivated;

    #endregion

    #region Initialization

    /// <summary>
    /// Only the save hooks are removed here. The base class already detaches the application,
    /// template and unload events.
    /// </summary>
    protected override void Destroy() {
        if (!SaveModule.IsInstantiated) return;

        SaveModule.Instance.SaveStateLoading -= OnSaveStateLoading;
        SaveModule.Instance.SaveStateSaving -= OnSaveStateSaving;
    }

    /// <summary>
    /// The save handlers and OnTemplateFilesUpdated read the component references gathered here, so
    /// this must run before any of them fire.
    /// </summary>
    protected override void OnModuleReady() {
        FeverModeController = GetComponent<FeverModeController>();
        feverModeActivators = GetComponents<FeverModeActivator>();

        SaveModule.Instance.SaveStateLoading += OnSaveStateLoading;
        SaveModule.Instance.SaveStateSaving += OnSaveStateSaving;
    }

    protected override void OnTemplateFilesUpdated() {
        // Uses the override asset's Data when IsConfigurationOverride is set. Otherwise it takes
        // the first cached BuffConfiguration template, which is null if none is cached.
        Configuration = !IsConfigurationOverride ? TemplateManager.Instance.GetFirstTemplate<com.garrarel.conman.buff.configuration.BuffConfiguration>() : m_ConfigurationOverride.Data;

        FeverModeController.RefreshConfiguration();
        for (int i = 0; i < feverModeActivators.Length; i++) {
            feverModeActivators[i].RefreshConfiguration();
        }
    }

    protected override void OnSaveStateUnloaded() { }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns silently if the buff is already active or no Buff template has a matching
    /// referenceId. For example, an EBuff value of 61 resolves to the template whose referenceId is
    /// 61.
    /// </summary>
    public void ActivateBuff(EBuff aReferenceIdentifier) {
        if (mActiveBuffsMap.ContainsKey(aReferenceIdentifier)) {
            return;
        }

        int buffNumericId = (int)aReferenceIdentifier;
        var buffsTemplates = TemplateManager.Instance.GetTemplateList<Buff>();
        var buffTemplate = buffsTemplates.Find(x => x.referenceId == buffNumericId);

        if (buffTemplate == null) {
            return;
        }

        ActivateBuff(buffTemplate);
    }

    /// <summary>
    /// The component type is looked up by name, so referenceId 61 looks for a class named Buff61.
    /// Type.GetType with an unqualified name searches only the calling assembly and mscorlib.
    /// </summary>
    public void ActivateBuff(Buff aBuffTemplate) {
        var aReferenceIdentifier = (EBuff)aBuffTemplate.referenceId;

        if (mActiveBuffsMap.ContainsKey(aReferenceIdentifier)) {
            return;
        }

        string buffType = "Buff" + aBuffTemplate.referenceId;
        var buffGO = GameObjectUtil.CreateStatic(buffType);
        // Passing false keeps the new object's local position, rotation and scale as they are
        // under the module's transform.
        buffGO.transform.SetParent(transform, false);

        AbstractBuff buff;
        var buffTypeInstance = Type.GetType(buffType);

        if(buffTypeInstance != null) {
            buff = (AbstractBuff)buffGO.AddComponent(buffTypeInstance);
        } else {
            buff = buffGO.AddComponent<MultiplierBuff>();
        }

        // The buff is initialized before it is registered and announced, so listeners of
        // BuffActivated get a ready instance.
        buff.Initialize(aBuffTemplate);

        mActiveBuffsMap.Add(aReferenceIdentifier, buff);

        if (BuffActivated != null) {
            BuffActivated(aBuffTemplate.referenceId, aBuffTemplate.multiplier);
        }
    }

    public void DeactivateBuff(EBuff aReferenceIdentifier) {
        AbstractBuff buff;
        if (!mActiveBuffsMap.TryGetValue(aReferenceIdentifier, out buff)) {
            return;
        }

        // Unity defers the actual object destruction to the end of the frame. Removing the map
        // entry right away makes IsBuffActive false immediately.
        UnityEngine.Object.Destroy(buff.gameObject);
        mActiveBuffsMap.Remove(aReferenceIdentifier);

        if (BuffDeactivated != null) {
            BuffDeactivated((int)aReferenceIdentifier);
        }
    }

    public bool IsBuffActive(EBuff aReferenceIdentifier) {
        return mActiveBuffsMap.ContainsKey(aReferenceIdentifier);
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an inactive buff, so check IsBuffActive first.
    /// The generic overload also throws InvalidCastException if T does not match the stored
    /// component.
    /// </summary>
    public AbstractBuff GetBuff(EBuff aReferenceIdentifier) {
        return mActiveBuffsMap[aReferenceIdentifier];
    }

    public T GetBuff<T>(EBuff aReferenceIdentifier) where T : AbstractBuff {
        return (T) mActiveBuffsMap[aReferenceIdentifier];
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Ensures fever data exists, then copies the three saved timestamps into the activators in
    /// index order. A nonzero leaderboard total wins over the saved total. For example, a
    /// leaderboard total of 0 with 12 saved gives 12, while a leaderboard total of 15 gives 15.
    /// </summary>
    private void OnSaveStateLoading(GenericSaveState aSaveState) {
        CheckForDefaultData(aSaveState);

        long totalFeverModes = MonoSingleton<SocialModule>.Instance.LeaderboardController.GetLeaderboardScore(ELeaderboard.FeverModes);

        WrayBoothFeverModeActivator.FeverModeLastTimestamp = aSaveState.FeverModeData.FeverModeLastTimestamp;
        OrganicSausageFeverModeActivator.FeverModeLastTimestamp = aSaveState.FeverModeData.OrganicSausageFeverModeLastTimestamp;
        BigDamnCakeFeverModeActivator.FeverModeLastTimestamp = aSaveState.FeverModeData.BigDamnCakeFeverModeLastTimestamp;

        FeverModeController.TotalFeverModes = totalFeverModes != 0 ? totalFeverModes : aSaveState.FeverModeData.TotalFeverModes;
    }

    /// <summary>
    /// OnSaveStateSaving does not create FeverModeData itself, so saving relies on this having run
    /// during load.
    /// </summary>
    private static void CheckForDefaultData(GenericSaveState aSaveState) {
        if (aSaveState.FeverModeData == null) {
            aSaveState.FeverModeData = new FeverModeData();
        }
    }

    /// <summary>
    /// Mirrors the loading mapping, so each activator index writes back to the same save field it
    /// was read from.
    /// </summary>
    private void OnSaveStateSaving(GenericSaveState aSaveState) {
        aSaveState.FeverModeData.FeverModeLastTimestamp = WrayBoothFeverModeActivator.FeverModeLastTimestamp;
        aSaveState.FeverModeData.OrganicSausageFeverModeLastTimestamp = OrganicSausageFeverModeActivator.FeverModeLastTimestamp;
        aSaveState.FeverModeData.BigDamnCakeFeverModeLastTimestamp = BigDamnCakeFeverModeActivator.FeverModeLastTimestamp;
        aSaveState.FeverModeData.TotalFeverModes = FeverModeController.TotalFeverModes;
    }

    #endregion
}
