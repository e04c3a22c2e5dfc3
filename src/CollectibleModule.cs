/*
 * Keeps the player's collectible collection in memory and on disk, and makes the draws that pick
 * collectible rewards. When templates change, OnTemplateFilesUpdated rebuilds the enabled
 * templates, feeds the buff, task and series systems, and reloads owned collectibles from the slot
 * file, pairing each saved entry with its template. The task system follows the save state through
 * SaveStateLoaded. Collect and Uncollect change mSaveData and mCollectibleById together, refresh
 * the affected series and rewrite the whole file. Reward drawing reads the configuration's weights
 * and ratios through one weighted-index helper.
 */
using System.Collections.Generic;
using System.IO;
using com.garrarel.conman.collectible.buff;
using com.garrarel.conman.collectible.configuration;
using com.garrarel.conman.collectible.task;
using com.garrarel.conman.collectible.type;
using Snowstorm.Serialization.Json;
using UnityEngine;

/// <summary>
/// The player's collectibles: the templates, the collectibles owned (copies per condition), the
/// ones not seen yet, and the three systems built on them (tasks, series, bonuses). Owned
/// collectibles are kept apart from the save state, in their own JSON file per save slot
/// (GenericCollectibleSave), which the cloud save carries beside the save state (LastSavedJson,
/// InjectSaveData).
/// </summary>
public class CollectibleModule : AbstractModule<CollectibleModule>
{
    /// <summary>
    /// For slot 0 the file is collectibles0.json in Application.persistentDataPath.
    /// </summary>
    private const string SaveFileNameFormat = "collectibles{0}.json";

    /// <summary>
    /// The save slot whose collectibles are played; the cloud save also writes slot 0.
    /// </summary>
    private const int ActiveSaveSlot = 0;

    /// <summary>
    /// AmountPerCondition has one entry per ECollectibleCondition (None, Used, Mint, Signed).
    /// </summary>
    private const int ConditionCount = 4;

    /// <summary>
    /// Holds a Collectible only for saved entries whose template is known and enabled. It shares
    /// the CollectibleData objects in mSaveData.CollectibleList, so a change made through either
    /// one is written on the next save.
    /// </summary>
    private readonly Dictionary<int, Collectible> mCollectibleById = new Dictionary<int, Collectible>();
    /// <summary>
    /// Starts with an empty list so the data properties and Collect work before any file has been
    /// loaded.
    /// </summary>
    private GenericCollectibleSave mSaveData = new GenericCollectibleSave { CollectibleList = new List<CollectibleData>() };

    private CollectibleTaskSystem mTaskSystem;
    private CollectibleSeriesSystem mSeriesSystem;

    public CollectibleConfiguration Configuration { get; private set; }

    public List<AbstractCollectible> TemplateList { get; private set; } = new List<AbstractCollectible>();

    public Dictionary<int, AbstractCollectible> TemplateById { get; } = new Dictionary<int, AbstractCollectible>();

    public List<int> NewCollectibleReferenceIdList { get; } = new List<int>();

    public CollectibleBuffSystem BuffSystem { get; } = new CollectibleBuffSystem();

    public CollectibleTaskSystem TaskSystem
    {
        // Created on first use; OnTemplateFilesUpdated reaches it this way, so it exists before
        // templates or the save state are loaded.
        get { return mTaskSystem ?? (mTaskSystem = new CollectibleTaskSystem(this)); }
    }

    public CollectibleSeriesSystem SeriesSystem
    {
        get { return mSeriesSystem ?? (mSeriesSystem = new CollectibleSeriesSystem(this)); }
    }

    public bool CheatForceCollectibleInConBag { get; set; }

    /// <summary>
    /// The JSON of the collectibles as last written.
    /// </summary>
    public string LastSavedJson { get; private set; }

    /// <summary>
    /// The owned collectibles' data by reference id.
    /// </summary>
    public Dictionary<int, CollectibleData> CollectibleDataById
    {
        get
        {
            // A new dictionary is built on every read; when two entries share a reference id, the
            // later one wins.
            Dictionary<int, CollectibleData> result = new Dictionary<int, CollectibleData>();
            mSaveData.CollectibleList.ForEach(data => result[data.ReferenceId] = data);
            return result;
        }
    }

    /// <summary>
    /// The owned collectibles' data as saved (the loot shop adds unowned ones with zero copies).
    /// </summary>
    public List<CollectibleData> CollectibleDataList
    {
        // Returns the live list, not a copy, so items added or removed through it are written by
        // the next save.
        get { return mSaveData.CollectibleList; }
    }

    #region Module
    protected override void OnModuleReady()
    {
        SaveModule.Instance.SaveStateLoaded += OnSaveStateLoaded;
    }

    protected override void Destroy()
    {
        if (SaveModule.IsInstantiated)
        {
            // Unsubscribes only when IsInstantiated reports an existing SaveModule.
            SaveModule.Instance.SaveStateLoaded -= OnSaveStateLoaded;
        }
        TaskSystem.Unload();
    }

    protected override void OnTemplateFilesUpdated()
    {
        Configuration = TemplateManager.Instance.GetFirstTemplate<CollectibleConfiguration>();

        // Disabled templates are dropped here, so they cannot be collected, drawn or matched to
        // saved entries.
        TemplateList = TemplateManager.Instance.GetTemplateListByType<AbstractCollectible>().FindAll(template => template.enabled);
        // TemplateById is cleared and refilled rather than replaced, so any code holding the
        // dictionary sees the new templates.
        TemplateById.Clear();
        TemplateList.ForEach(template => TemplateById[template.referenceId] = template);

        BuffSystem.SetTemplateList(TemplateManager.Instance.GetTemplateList<CollectibleBuff>());
        TaskSystem.SetTemplateList(TemplateManager.Instance.GetTemplateList<CollectibleTask>());

        // Loading comes after the template lookup is rebuilt, because pairing saved entries needs
        // it, and before the series templates are handed over.
        LoadCollectibles();
        SeriesSystem.SetTemplateList(TemplateManager.Instance.GetTemplateList<com.garrarel.conman.collectible.series.CollectibleSeries>());

        // A save state loaded before these templates arrived is handed to the handler here
        // directly, since the event was not raised for it after this point.
        if (SaveModule.Instance.IsSaveStateLoaded)
        {
            OnSaveStateLoaded(SaveModule.Instance.ActiveSaveState);
        }
    }

    private void OnSaveStateLoaded(GenericSaveState aSaveState)
    {
        if (aSaveState.CollectibleTaskList == null)
        {
            // The empty list is stored on the save state itself, so the task system and the save
            // state hold the same list.
            aSaveState.CollectibleTaskList = new List<CollectibleTaskData>();
        }
        TaskSystem.Load(aSaveState.CollectibleTaskList);
    }

    protected override void OnSaveStateUnloaded()
    {
        TaskSystem.Unload();
    }
    #endregion

    #region Collection
    public Collectible GetUnlockedCollectible(int aReferenceId)
    {
        Collectible collectible;
        return mCollectibleById.TryGetValue(aReferenceId, out collectible) ? collectible : null;
    }

    /// <summary>
    /// Adds one copy of the collectible at the given condition (Used, Mint or Signed); unknown
    /// collectibles and conditions are ignored.
    /// </summary>
    public void Collect(int aReferenceId, int aCondition)
    {
        AbstractCollectible template;
        // Only conditions above None and below ConditionCount pass, and only ids with an enabled
        // template.
        if (aCondition <= (int)ECollectibleCondition.None || aCondition >= ConditionCount || !TemplateById.TryGetValue(aReferenceId, out template))
        {
            Debug.LogWarning(string.Format("Cannot collect collectible {0} in condition {1}.", aReferenceId, aCondition));
            return;
        }

        Collectible collectible = GetUnlockedCollectible(aReferenceId);
        if (collectible == null)
        {
            // A new entry gets one zero count for each index up to ConditionCount.
            CollectibleData data = new CollectibleData { ReferenceId = aReferenceId, AmountPerCondition = new List<int>(new int[ConditionCount]) };
            mSaveData.CollectibleList.Add(data);
            collectible = new Collectible(template, data);
            mCollectibleById.Add(aReferenceId, collectible);
        }

        // Saved entries with a shorter list are padded with zeros first, so the increment below
        // stays in range.
        while (collectible.Data.AmountPerCondition.Count < ConditionCount)
        {
            collectible.Data.AmountPerCondition.Add(0);
        }
        collectible.Data.AmountPerCondition[aCondition]++;

        if (!NewCollectibleReferenceIdList.Contains(aReferenceId))
        {
            NewCollectibleReferenceIdList.Add(aReferenceId);
        }

        RefreshSeriesOf(template);
        // Every Collect rewrites the whole file, so CollectAll writes it once per condition per
        // template.
        SaveCollectibles();
    }

    /// <summary>
    /// Removes every copy in every condition, plus the new mark, not just one copy; an id that is
    /// not owned does nothing.
    /// </summary>
    public void Uncollect(int aReferenceId)
    {
        Collectible collectible = GetUnlockedCollectible(aReferenceId);
        if (collectible == null)
        {
            return;
        }

        mCollectibleById.Remove(aReferenceId);
        mSaveData.CollectibleList.Remove(collectible.Data);
        NewCollectibleReferenceIdList.Remove(aReferenceId);

        RefreshSeriesOf(collectible.Template);
        SaveCollectibles();
    }

    /// <summary>
    /// Cheat: one copy of every collectible in every condition.
    /// </summary>
    public void CollectAll()
    {
        TemplateList.ForEach(template =>
        {
            for (int condition = (int)ECollectibleCondition.Used; condition < ConditionCount; condition++)
            {
                Collect(template.referenceId, condition);
            }
        });
    }

    public void UncollectAll()
    {
        // The keys are copied first because Uncollect removes entries from mCollectibleById while
        // the list is being walked.
        new List<int>(mCollectibleById.Keys).ForEach(Uncollect);
    }

    private void RefreshSeriesOf(AbstractCollectible aTemplate)
    {
        SeriesCollectible seriesCollectible = aTemplate as SeriesCollectible;
        if (seriesCollectible != null)
        {
            SeriesSystem.Refresh(seriesCollectible.seriesReferenceId);
        }
    }
    #endregion

    #region Lists
    public List<AbstractCollectible> GetTemplateListByType(ECollectibleType aType)
    {
        return TemplateList.FindAll(template => GetCollectibleType(template) == aType);
    }

    public List<Collectible> GetUnlockedCollectibleListByType(ECollectibleType aType)
    {
        List<Collectible> result = new List<Collectible>();
        foreach (Collectible collectible in mCollectibleById.Values)
        {
            if (GetCollectibleType(collectible.Template) == aType)
            {
                result.Add(collectible);
            }
        }
        return result;
    }

    public List<AbstractCollectible> GetTemplateListFromSeries(int aSeriesReferenceId)
    {
        return TemplateList.FindAll(template => template is SeriesCollectible && ((SeriesCollectible)template).seriesReferenceId == aSeriesReferenceId);
    }

    private static ECollectibleType GetCollectibleType(AbstractCollectible aTemplate)
    {
        // The checks run in this order, so a template matching more than one of them, through one
        // type deriving from another, takes the first match.
        if (aTemplate is SeriesCollectible)
        {
            return ECollectibleType.Series;
        }
        if (aTemplate is TaskCollectible)
        {
            return ECollectibleType.Task;
        }
        if (aTemplate is NormalCollectible)
        {
            return ECollectibleType.Normal;
        }
        return ECollectibleType.None;
    }
    #endregion

    #region Rewards
    /// <summary>
    /// Fills a collectible reward from a con bag: a collectible drawn by the configuration's
    /// weights (unless the reward names one) and a condition (CustomizationId) drawn by the ratios
    /// of the collectible's rarity (0 common, 1 rare, 2 legendary).
    /// </summary>
    public void RandomizeCollectibleReward(RewardData aRewardData)
    {
        // A SpecificId of 0 means none is named. DrawCollectibleId itself returns 0 when there are
        // no templates; that matches a template only if one has id 0, and otherwise the condition
        // falls back to Used below.
        if (aRewardData.SpecificId == 0)
        {
            aRewardData.SpecificId = DrawCollectibleId();
        }

        AbstractCollectible template;
        if (!TemplateById.TryGetValue(aRewardData.SpecificId, out template) || Configuration == null)
        {
            aRewardData.CustomizationId = (int)ECollectibleCondition.Used;
            return;
        }

        List<double> ratios;
        switch (template.rarity)
        {
            case 2:
                ratios = Configuration.legendaryConditionRatios;
                break;
            case 1:
                ratios = Configuration.rareConditionRatios;
                break;
            default:
                ratios = Configuration.commonConditionRatios;
                break;
        }
        // The drawn index is an offset from Used. Example: ratios {0.6, 0.3, 0.1} give Used with
        // chance 0.6 and the next two conditions with 0.3 and 0.1; empty or null ratios give Used.
        aRewardData.CustomizationId = (int)ECollectibleCondition.Used + DrawIndex(ratios);
    }

    private int DrawCollectibleId()
    {
        // Only enabled entries whose id has an enabled template take part. When there are none, a
        // template is picked with equal chance, since Random.Range's int upper bound is exclusive.
        List<CollectibleProbability> probabilityList = Configuration != null && Configuration.collectibleProbabilities != null
            ? Configuration.collectibleProbabilities.FindAll(probability => probability.enabled && TemplateById.ContainsKey(probability.referenceIdentifier))
            : new List<CollectibleProbability>();

        if (probabilityList.Count == 0)
        {
            return TemplateList.Count > 0 ? TemplateList[Random.Range(0, TemplateList.Count)].referenceId : 0;
        }

        return probabilityList[DrawIndex(probabilityList.ConvertAll(probability => probability.weight))].referenceIdentifier;
    }

    /// <summary>
    /// An index drawn with the given weights; 0 when there are none.
    /// </summary>
    private static int DrawIndex(List<double> aWeightList)
    {
        if (aWeightList == null || aWeightList.Count == 0)
        {
            return 0;
        }

        double total = 0;
        aWeightList.ForEach(weight => total += weight);
        // Example: weights {1, 3} give a total of 4. A draw below 1 returns 0; otherwise
        // subtracting 1 and then 3 goes below zero at index 1, so index 1 wins three times in
        // four.
        double draw = Random.value * total;
        for (int i = 0; i < aWeightList.Count; i++)
        {
            draw -= aWeightList[i];
            if (draw < 0)
            {
                return i;
            }
        }
        // Reached when the draw equals the total, since Random.value can return 1, or when every
        // weight is zero; either way the last index is returned.
        return aWeightList.Count - 1;
    }
    #endregion

    #region Save
    private static string GetSavePath(int aSaveSlot)
    {
        return Path.Combine(Application.persistentDataPath, string.Format(SaveFileNameFormat, aSaveSlot));
    }

    private void LoadCollectibles()
    {
        string path = GetSavePath(ActiveSaveSlot);
        GenericCollectibleSave saveData = null;
        if (File.Exists(path))
        {
            // LastSavedJson changes only when the file exists; otherwise it keeps its earlier
            // value.
            LastSavedJson = File.ReadAllText(path);
            saveData = Json.FromJson<GenericCollectibleSave>(LastSavedJson);
        }

        // A null result becomes an empty save, and a missing list becomes an empty one.
        mSaveData = saveData ?? new GenericCollectibleSave();
        if (mSaveData.CollectibleList == null)
        {
            mSaveData.CollectibleList = new List<CollectibleData>();
        }

        mCollectibleById.Clear();
        mSaveData.CollectibleList.ForEach(data =>
        {
            AbstractCollectible template;
            // Entries without an enabled template stay in mSaveData and are written back on save,
            // but they get no Collectible; for duplicate ids the first entry wins.
            if (TemplateById.TryGetValue(data.ReferenceId, out template) && !mCollectibleById.ContainsKey(data.ReferenceId))
            {
                mCollectibleById.Add(data.ReferenceId, new Collectible(template, data));
            }
        });
    }

    private void SaveCollectibles()
    {
        LastSavedJson = Json.ToJson(mSaveData, false, true);
        // CreateDirectory does nothing when the folder already exists, and it keeps the write
        // below from failing when the folder is missing.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetSavePath(ActiveSaveSlot), LastSavedJson);
    }

    /// <summary>
    /// Replaces a slot's collectibles with the given JSON (from the cloud save) and reloads them
    /// when it is the slot in play.
    /// </summary>
    public void InjectSaveData(int aSaveSlot, string aJson)
    {
        if (string.IsNullOrEmpty(aJson))
        {
            // An empty or null JSON leaves the slot's file as it is.
            return;
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetSavePath(aSaveSlot), aJson);

        // Other slots only get their file written. The in-memory collection changes only for the
        // slot in play, after which every series is refreshed against it.
        if (aSaveSlot == ActiveSaveSlot)
        {
            LoadCollectibles();
            SeriesSystem.RefreshAll();
        }
    }
    #endregion
}
