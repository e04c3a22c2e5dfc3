using System;
using System.Collections.Generic;
using com.garrarel.conman.convention.level;
using com.garrarel.conman.inventory.configuration;
using BelmeZa;

/// <summary>
/// What the player owns and has earned: soft and hard currency, experience and level (then the
/// endless ParaCon levels past the cap), the stackable items of the inventory tray, the collectibles
/// (kept by CollectibleModule), and the hired staff with their tasks (InventoryModule.Staff.cs).
/// Everything is read from the save state when it loads and written back when it is saved.
/// </summary>
public partial class InventoryModule : ConfigurableModule<InventoryModule, InventoryConfiguration>
{
    public event Action ExperienceChanged;
    public event Action LevelChanged;
    public event Action ParaConExperienceChanged;
    public event Action ParaConLevelChanged;
    public event Action<int> ItemQuantityUpdated;

    private Currency mSoftCurrency;
    private Currency mHardCurrency;
    private ParaConLevel mParaConLevel;
    private int mExperience;
    private readonly List<InventoryItemData> mInventoryItemList = new List<InventoryItemData>();

    public ParaConConfiguration ParaConConfiguration { get; private set; }

    public ExperienceTable ExperienceTable { get; private set; }

    public byte UserLevel { get; private set; } = 1;

    public Currency SoftCurrency
    {
        get { return mSoftCurrency ?? (mSoftCurrency = CreateCurrency(ECurrencyType.Soft)); }
    }

    public Currency HardCurrency
    {
        get { return mHardCurrency ?? (mHardCurrency = CreateCurrency(ECurrencyType.Hard)); }
    }

    public bool IsUserAtHighestLevel
    {
        get { return ExperienceTable != null && UserLevel >= ExperienceTable.HighestLevel; }
    }

    /// <summary>
    /// The part of the current level earned, from 0 to 1; 0 at the highest level.
    /// </summary>
    public float CurrentLevelProgression
    {
        get
        {
            int required = ExperienceTable == null ? 0 : ExperienceTable.GetRequiredExperienceAtLevel(UserLevel);
            return required <= 0 ? 0f : (float)(mExperience - ExperienceTable.GetLevelLowerLimit(UserLevel)) / required;
        }
    }

    public byte ParaConLevel
    {
        get { return ParaCon.Level; }
    }

    public float CurrentParaConProgression
    {
        get { return ParaCon.Progression; }
    }

    private ParaConLevel ParaCon
    {
        get { return mParaConLevel ?? (mParaConLevel = gameObject.AddComponent<ParaConLevel>()); }
    }

    /// <summary>
    /// The owned collectibles' data by reference id (the data objects themselves, so changes stick).
    /// </summary>
    public Dictionary<int, CollectibleData> CollectibleDictionary
    {
        get { return MonoSingleton<CollectibleModule>.Instance.CollectibleDataById; }
    }

    public List<CollectibleData> CollectibleList
    {
        get { return MonoSingleton<CollectibleModule>.Instance.CollectibleDataList; }
    }

    #region Module
    protected override void OnModuleReady()
    {
        MonoSingleton<SaveModule>.Instance.SaveStateLoading += OnSaveStateLoading;
        MonoSingleton<SaveModule>.Instance.SaveStateSaving += OnSaveStateSaving;
    }

    protected override void Destroy()
    {
        if (!SaveModule.IsInstantiated)
        {
            return;
        }
        MonoSingleton<SaveModule>.Instance.SaveStateLoading -= OnSaveStateLoading;
        MonoSingleton<SaveModule>.Instance.SaveStateSaving -= OnSaveStateSaving;
    }

    protected override void OnTemplateFilesUpdated()
    {
        ParaConConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<ParaConConfiguration>();

        // The levels and the required-experience multiplier are the convention's templates; the
        // table sorts the list it is given, so it gets its own copy.
        var conventionConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.conman.convention.configuration.ConventionConfiguration>();
        ExperienceTable = new ExperienceTable(new List<ConventionLevel>(MonoSingleton<TemplateManager>.Instance.GetTemplateList<ConventionLevel>()),
            conventionConfiguration == null ? 1.0 : conventionConfiguration.experienceRequiredMultiplier);

        ParaCon.Initialize(ParaConConfiguration == null ? null : ParaConConfiguration.experienceRequiredFormula);
        FetchStaffConfigurations();
    }

    private void OnSaveStateLoading(GenericSaveState aSaveState)
    {
        // A new save state already holds the starting currencies of the inventory template.
        SoftCurrency.SetQuantity(aSaveState.SoftCurrency);
        HardCurrency.SetQuantity(aSaveState.HardCurrency);

        // The save keeps the level and the part of it earned; the experience is rebuilt from them.
        UserLevel = (byte)Math.Max(1, Math.Min((int)aSaveState.UserLevel, ExperienceTable.HighestLevel));
        mExperience = ExperienceTable.GetLevelLowerLimit(UserLevel)
            + (int)(ExperienceTable.GetRequiredExperienceAtLevel(UserLevel) * aSaveState.LevelProgression);
        ParaCon.SetUserProgression(aSaveState.ParaConLevel, aSaveState.ParaConLevelProgression);

        mInventoryItemList.Clear();
        if (aSaveState.InventoryItemList != null)
        {
            mInventoryItemList.AddRange(aSaveState.InventoryItemList);
        }

        LoadStaff(aSaveState);
    }

    private void OnSaveStateSaving(GenericSaveState aSaveState)
    {
        aSaveState.SoftCurrency = SoftCurrency.Quantity;
        aSaveState.HardCurrency = HardCurrency.Quantity;
        aSaveState.UserLevel = UserLevel;
        aSaveState.LevelProgression = CurrentLevelProgression;
        aSaveState.ParaConLevel = ParaCon.Level;
        aSaveState.ParaConLevelProgression = ParaCon.Progression;
        aSaveState.InventoryItemList = new List<InventoryItemData>(mInventoryItemList);

        SaveStaff(aSaveState);
    }

    partial void FetchStaffConfigurations();
    partial void LoadStaff(GenericSaveState aSaveState);
    partial void SaveStaff(GenericSaveState aSaveState);
    partial void OnUserLevelChanged(int aPreviousLevel);
    #endregion

    #region Currencies
    private Currency CreateCurrency(ECurrencyType aType)
    {
        Currency currency = gameObject.AddComponent<Currency>();
        currency.CurrencyType = aType;
        return currency;
    }

    /// <summary>
    /// The soft or hard currency; null for a type the player cannot hold.
    /// </summary>
    public Currency GetCurrency(ECurrencyType aType)
    {
        switch (aType)
        {
            case ECurrencyType.Soft: return SoftCurrency;
            case ECurrencyType.Hard: return HardCurrency;
            default: return null;
        }
    }

    public Currency GetCurrency(int aType)
    {
        return GetCurrency((ECurrencyType)aType);
    }
    #endregion

    #region Experience
    /// <summary>
    /// Adds experience (scaled by the convention's received multiplier). Below the cap it raises
    /// the level as the table says; what goes past the cap, and all experience at the cap, feeds
    /// the ParaCon levels.
    /// </summary>
    public void AddExperience(int aExperience)
    {
        if (aExperience <= 0 || ExperienceTable == null)
        {
            return;
        }

        var conventionConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.conman.convention.configuration.ConventionConfiguration>();
        if (conventionConfiguration != null)
        {
            aExperience = (int)(aExperience * conventionConfiguration.experienceReceivedMultiplier);
        }

        if (IsUserAtHighestLevel)
        {
            AddParaConExperience(aExperience);
            return;
        }

        SetExperience(mExperience + aExperience);

        int capExperience = ExperienceTable.GetLevelLowerLimit(ExperienceTable.HighestLevel);
        if (IsUserAtHighestLevel && mExperience > capExperience)
        {
            int excess = mExperience - capExperience;
            mExperience = capExperience;
            AddParaConExperience(excess);
        }
    }

    /// <summary>
    /// Sets the total experience and the level it gives, raising the change events.
    /// </summary>
    public void SetExperience(int aExperience)
    {
        mExperience = Math.Max(0, aExperience);
        int previousLevel = UserLevel;
        UserLevel = ExperienceTable.GetLevelFromExperience(mExperience);

        ExperienceChanged?.Invoke();

        if (UserLevel != previousLevel)
        {
            OnUserLevelChanged(previousLevel);
            LevelChanged?.Invoke();
        }
    }

    private void AddParaConExperience(int aExperience)
    {
        byte previousLevel = ParaCon.Level;
        ParaCon.AddExperience(aExperience);

        ParaConExperienceChanged?.Invoke();
        if (ParaCon.Level != previousLevel)
        {
            ParaConLevelChanged?.Invoke();
        }
    }
    #endregion

    #region Items
    public int GetQuantityForInventoryItemId(int aReferenceId)
    {
        InventoryItemData item = mInventoryItemList.Find(data => data.ReferenceId == aReferenceId);
        return item == null ? 0 : item.Quantity;
    }

    public void AddInventoryItem(int aReferenceId, int aQuantity = 1)
    {
        if (aQuantity <= 0)
        {
            return;
        }

        InventoryItemData item = mInventoryItemList.Find(data => data.ReferenceId == aReferenceId);
        if (item == null)
        {
            item = new InventoryItemData { ReferenceId = aReferenceId };
            mInventoryItemList.Add(item);
        }
        item.Quantity += aQuantity;

        ItemQuantityUpdated?.Invoke(aReferenceId);
    }

    /// <summary>
    /// Takes items out of the inventory, never below zero; an item that runs out leaves the list.
    /// </summary>
    public void RemoveItemFromInventory(int aReferenceId, int aQuantity)
    {
        InventoryItemData item = mInventoryItemList.Find(data => data.ReferenceId == aReferenceId);
        if (item == null)
        {
            return;
        }

        item.Quantity -= Math.Min(aQuantity, item.Quantity);
        if (item.Quantity == 0)
        {
            mInventoryItemList.Remove(item);
        }

        ItemQuantityUpdated?.Invoke(aReferenceId);
    }
    #endregion

    #region Collectibles
    /// <summary>
    /// Adds a collectible's data (e.g. one never owned, with zero copies, that the loot shop offers).
    /// </summary>
    public void AddCollectible(CollectibleData aCollectibleData)
    {
        if (!CollectibleDictionary.ContainsKey(aCollectibleData.ReferenceId))
        {
            CollectibleList.Add(aCollectibleData);
        }
    }

    /// <summary>
    /// The owned data of the collectible, or empty data (not added) when it is not owned.
    /// </summary>
    public CollectibleData SafeGetCollectible(int aReferenceId)
    {
        CollectibleData data;
        if (CollectibleDictionary.TryGetValue(aReferenceId, out data))
        {
            return data;
        }
        return new CollectibleData { ReferenceId = aReferenceId, AmountPerCondition = new List<int> { 0, 0, 0, 0 } };
    }
    #endregion
}
