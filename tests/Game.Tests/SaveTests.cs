using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using allalor.common.patterns;
using BelmeZa;
using com.garrarel.snowstorm.versioning.census;
using Snowstorm.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
using BelmeZa.CommonInterface.RData;
using Xunit;
using com.garrarel.conman.mission.group;
using com.garrarel.conman.mission.type;
using SnowstormTemplateManager = com.garrarel.snowstorm.template.TemplateManager;

/// <summary>
/// Saving and loading the game (SaveModule): the slots in the data folder, a new game from the
/// templates, deleting and injecting, unreadable files and backups, the save process, and the user
/// settings. A "restart" is a new engine with a new ProfileManager and SaveModule on the same folder.
/// </summary>
public class SaveTests : IDisposable
{
    private readonly string m_PreviousDataPath = Application.persistentDataPath;
    private readonly string m_PreviousResources = Resources.Folder;
    private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));

    public SaveTests()
    {
        Application.persistentDataPath = m_DataPath;
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    public void Dispose()
    {
        GameRun.Stop();
        EngineLoop.Reset();
        ForgetScreenManager();
        Application.persistentDataPath = m_PreviousDataPath;
        Resources.Folder = m_PreviousResources;
        if (Directory.Exists(m_DataPath))
            Directory.Delete(m_DataPath, true);
    }

    /// <summary>
    /// The game as it starts: profile manager, the shipped templates loaded offline, and the save
    /// module once the OpenSaveStates step has read the slots.
    /// </summary>
    internal static SaveModule Start()
    {
        EngineLoop.Reset();
        Singleton<CensusCache>.Instance.Clear();
        Singleton<SnowstormTemplateManager>.Instance.TemplateCache.Cache.Clear();
        new GameObject("ProfileManager").AddComponent<ProfileManager>();

        TemplateManager templates = MonoSingleton<TemplateManager>.Instance;
        templates.OfflineModePath = "Templates";
        templates.OfflineCensusVersion = 1;
        templates.IsOfflineMode = true;
        bool loaded = false;
        templates.OnTemplateCensusUpdated += code => templates.FetchOfflineTemplates();
        templates.OnTemplateFilesUpdated += code => loaded = true;
        templates.FetchOfflineTemplateCensus();
        EngineLoop.Run(300, () => loaded);

        SaveModule save = new GameObject("SaveModule").AddComponent<SaveModule>();
        bool read = false;
        save.ReadSaveStatesFromCurrentPlatform(() => read = true);
        Assert.True(read);
        return save;
    }

    /// <summary>
    /// ConManScreenManager keeps its instance in its own static field (not cleared with the engine),
    /// so a later game start in the same process would reach this test's destroyed manager.
    /// </summary>
    internal static void ForgetScreenManager()
    {
        typeof(ConManScreenManager).GetField("sInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>A module, as every AbstractModule is: counts the save states unloaded under it.</summary>
    public class UnloadProbeModule : AbstractModule<UnloadProbeModule>
    {
        public int Unloaded;
        protected override void Destroy() { }
        protected override void OnModuleReady() { }
        protected override void OnTemplateFilesUpdated() { }
        protected override void OnSaveStateUnloaded() { Unloaded++; }
    }

    /// <summary>The server's clock at start (seconds since the Unix epoch).</summary>
    private const long ServerTime = 1700000000;

    /// <summary>
    /// The modules once the application is ready and the server clock started, as after the boot
    /// (which itself is not run here).
    /// </summary>
    internal static void ReadyModules(params Type[] aModules)
    {
        ApplicationManager manager = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        manager.enabled = false;
        manager.GameStatusData = new GameStatusData { ServerTimestamp = ServerTime };
        foreach (Type module in aModules)
            new GameObject(module.Name).AddComponent(module);
        var ready = (Action)typeof(ApplicationManager).GetField("ApplicationReady", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);
        if (ready != null) ready();
        MonoSingleton<TimeModule>.Instance.InitializeServerTime();
    }

    private string SlotFile(int aIndex)
    {
        return Path.Combine(m_DataPath, "SaveState" + aIndex + "_Qu.svg");
    }

    /// <summary>Loads the slot as the title does and lets the convention start (the save process resumes).</summary>
    private static GenericSaveState Play(SaveModule aSave, int aIndex)
    {
        aSave.SelectSaveState(aIndex);
        aSave.LoadSaveState(aIndex);
        aSave.ResumeSaveProcess();
        return aSave.ActiveSaveState;
    }

    /// <summary>
    /// The game as the title starts it on a fresh engine: the modules launched and ready, the
    /// templates' first loading (aTemplatesLoaded runs first among its listeners), then the
    /// title's OpenSaveStates loading step.
    /// </summary>
    internal static SaveModule Boot(Action aTemplatesLoaded, params Type[] aModules)
    {
        Singleton<CensusCache>.Instance.Clear();
        Singleton<SnowstormTemplateManager>.Instance.TemplateCache.Cache.Clear();
        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        TemplateManager templates = MonoSingleton<TemplateManager>.Instance;
        templates.OfflineModePath = "Templates";
        templates.OfflineCensusVersion = 1;
        templates.IsOfflineMode = true;
        bool loaded = false;
        templates.OnTemplateFilesUpdated += code => { if (aTemplatesLoaded != null) aTemplatesLoaded(); loaded = true; };
        SaveModule save = new GameObject("SaveModule").AddComponent<SaveModule>();
        ReadyModules(aModules);

        templates.OnTemplateCensusUpdated += code => templates.FetchOfflineTemplates();
        templates.FetchOfflineTemplateCensus();
        EngineLoop.Run(300, () => loaded);
        var steps = new StepRecorder();
        new OpenSaveStatesLoadingStep(steps, 5).Execute();
        Assert.Equal(new[] { "0.5", "1", "Success" }, steps.Reports);
        return save;
    }

    /// <summary>A user's tap on the button, then ten frames (past the buttons' shared cooldown).</summary>
    private static void Tap(Button aButton)
    {
        GameScreens.Tap(aButton);
        GameRun.Until(() => false, 10);
    }

    [Fact]
    public void SaveSelectorFromTheTitleInjectsDeletesAndLoadsThePickedSlot()
    {
        GameRun.Start();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.MainTitle) != null, 300));
        GameRun.Until(() => false, 2);
        Tap(ConManScreenManager.Instance.GetScreen(EScreen.MainTitle).GetComponent<TitleView>().ShowSaveStatesButton);
        // Once the title's loading is done, the selector instead of slot 0's game.
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.MainSaveSelector) != null, 1000));
        GameRun.Until(() => false, 10);
        SaveSelectionView selector = ConManScreenManager.Instance.GetScreen(EScreen.MainSaveSelector).GetComponent<SaveSelectionView>();
        SaveModule save = MonoSingleton<SaveModule>.Instance;

        // The Saves template's export into slots 1 and 2; slot 1 deleted once confirmed.
        foreach (int slot in new[] { 1, 2 })
        {
            Tap(selector.InjectSaveStateButtonList[slot]);
            Tap(selector.InjectionButtonList[0]);
        }
        Assert.Equal(5, ((GenericSaveState)save.GetSaveState(1)).UserLevel);
        Tap(selector.DeleteSaveStateButtonList[1]);
        Tap(ConManScreenManager.Instance.GetScreen(EScreen.PopupGenericQuestion).GetComponent<GenericQuestionPopupView>().AcceptButton);
        Assert.IsType<EmptySaveState>(save.GetSaveState(1));
        Assert.False(selector.DeleteSaveStateButtonList[1].interactable);

        // Slot 2 picked (its one renderer: the earlier ones are gone): its game is loaded into the convention.
        Tap(Assert.Single(selector.SaveStateContainerList[2].GetComponentsInChildren<AbstractSaveStateRenderer>()).GetComponent<GenericSaveStateRenderer>().m_SaveStateButton);
        Assert.True(GameRun.Until(() => MonoSingleton<ConventionModule>.Instance.IsInConvention, 3000));
        Assert.False(save.IsNewSaveState);
        Assert.Equal(5, save.ActiveSaveState.UserLevel);
        Assert.Equal(5000, save.ActiveSaveState.SoftCurrency);
    }

    /// <summary>The title's side of a loading step: what it reported.</summary>
    private class StepRecorder : ILoadingStepHandler
    {
        public readonly List<string> Reports = new List<string>();
        public void OnLoadingStepProgress(AbstractLoadingStep aStep) { Reports.Add(aStep.Progress.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public void OnLoadingStepCompleted(AbstractLoadingStep aStep, TitleModel.ETitleStatusCode aCode) { Reports.Add(aStep.Progress.ToString(System.Globalization.CultureInfo.InvariantCulture)); Reports.Add(aCode.ToString()); }
    }

    /// <summary>Three missions (Mission1-3, objective 5) as the active mission group's, as a template update brings them.</summary>
    private static void AddMissionTemplates()
    {
        TemplateManager templates = MonoSingleton<TemplateManager>.Instance;
        MissionGroup group = templates.GetTemplateList<MissionGroup>().Find(g => g.referenceId == 1);
        group.missionList.Clear();
        for (int id = 1; id <= 3; id++)
        {
            Singleton<SnowstormTemplateManager>.Instance.TemplateCache.Cache.Put(new Mission { Id = "Mission0" + id, referenceId = id, objectiveFormula = "5" });
            group.missionList.Add(new MissionProbability { missionReferenceId = id });
        }
    }

    private static readonly Type[] PlayModules = { typeof(TimeModule), typeof(InventoryModule), typeof(MissionModule) };

    [Fact]
    public void RunningGameIsSavedAndLoadedBackWithItsBoothsCurrenciesLevelAndTheMissionsTheModuleAssigned()
    {
        EngineLoop.Reset();
        SaveModule save = Boot(AddMissionTemplates, PlayModules);
        // A level-2 game (missions start at level 2, MissionConfiguration) with no missions yet.
        // The booths as the convention's floor objects write them (the convention scene is art, not started here).
        var booth = new BoothData { UniqueId = 7, ReferenceIdentifier = 1, GridX = 3, GridZ = 4, Rotation = 2, IsBuilt = true, NormalizedHealth = 0.5f, TotalSales = 9 };
        save.InjectSaveState(0, Json.ToJson(new GenericSaveState { UserLevel = 2, SoftCurrency = 1000, HardCurrency = 20, BoothList = new List<BoothData> { booth } }, false, true));
        Play(save, 0);
        InventoryModule inventory = MonoSingleton<InventoryModule>.Instance;
        MissionModule missions = MonoSingleton<MissionModule>.Instance;
        Assert.True(missions.IsMissionsAvailable);
        var assigned = new List<EMission>();
        for (int i = 0; i < 3; i++) assigned.Add(missions.GetActiveMissionAtIndex(i).MissionId);
        Assert.Equal(new[] { 1, 2, 3 }, assigned.ConvertAll(m => (int)m).ToArray().Sorted());
        missions.GetActiveMissionAtIndex(1).SetProgressCount(2);
        inventory.SoftCurrency.Add(234);
        inventory.HardCurrency.Substract(4);
        inventory.AddExperience(125);
        save.SaveCurrentState(true);

        EngineLoop.Reset();
        save = Boot(AddMissionTemplates, PlayModules);
        var order = new List<string>();
        save.SaveStateLoading += state => order.Add("loading " + state.SoftCurrency);
        save.SaveStateLoaded += state => order.Add("loaded " + state.UserLevel);
        GenericSaveState loaded = Play(save, 0);
        inventory = MonoSingleton<InventoryModule>.Instance;
        missions = MonoSingleton<MissionModule>.Instance;

        Assert.False(save.IsNewSaveState);
        Assert.Equal(new[] { "loading 1234", "loaded 2" }, order);
        Assert.Equal(new[] { 1234, 16, 2 }, new[] { inventory.SoftCurrency.Quantity, inventory.HardCurrency.Quantity, inventory.UserLevel });
        Assert.Equal(0.5f, inventory.CurrentLevelProgression, 3);
        for (int i = 0; i < 3; i++)
        {
            AbstractMission mission = missions.GetActiveMissionAtIndex(i);
            Assert.Equal(assigned[i], mission.MissionId);
            Assert.Equal(new[] { i == 1 ? 2 : 0, 5 }, new[] { mission.ProgressCount, mission.ObjectiveCount });
        }
        BoothData readBooth = Assert.Single(loaded.BoothList);
        Assert.Equal((7, 1, 3, 4, 2, true, 0.5f, 9), (readBooth.UniqueId, readBooth.ReferenceIdentifier, (int)readBooth.GridX, (int)readBooth.GridZ, (int)readBooth.Rotation, readBooth.IsBuilt, readBooth.NormalizedHealth, readBooth.TotalSales));
        Assert.Equal(1, loaded.TotalSavesCount);
        Assert.InRange(loaded.StartTimestamp, ServerTime * 1000d, loaded.LastSaveTimestamp);
        Assert.InRange(loaded.LastSaveTimestamp, ServerTime * 1000d, ServerTime * 1000d + 60000);
    }

    /// <summary>
    /// A game saved with one mission slot, its mission at 6 of an objective of 8 (the template now
    /// gives 5): the mission is restored at 6/8, not complete; the other slots get new missions and
    /// the game saves.
    /// </summary>
    [Fact]
    public void SavedMissionKeepsItsProgressAndObjectiveAndMissingSlotsGetNewMissions()
    {
        EngineLoop.Reset();
        SaveModule save = Boot(AddMissionTemplates, PlayModules);
        var mission = new MissionData { ReferenceIdentifier = 1, Progress = 6, Target = 8 };
        save.InjectSaveState(0, Json.ToJson(new GenericSaveState { UserLevel = 2, MissionList = new List<MissionData> { mission } }, false, true));
        Play(save, 0);
        MissionModule missions = MonoSingleton<MissionModule>.Instance;

        AbstractMission restored = missions.GetActiveMissionAtIndex(0);
        Assert.Equal((EMission.Mission1, 6, 8, false), (restored.MissionId, restored.ProgressCount, restored.ObjectiveCount, restored.IsCompleted));
        Assert.NotNull(missions.GetActiveMissionAtIndex(1));
        Assert.NotNull(missions.GetActiveMissionAtIndex(2));
        save.SaveCurrentState(true);
        Assert.Equal(1, save.ActiveSaveState.TotalSavesCount);
    }

    [Fact]
    public void NewSlotStartsFromTheTemplatesStartingStateAndIsWrittenOnlyWhenSaved()
    {
        SaveModule save = Start();
        GenericSaveState state = Play(save, 1);

        Assert.True(save.IsNewSaveState);
        // Inventory template: 1000 soft and 20 hard currency.
        Assert.Equal(new[] { 1000, 20, 1 }, new[] { state.SoftCurrency, state.HardCurrency, state.UserLevel });
        Assert.IsType<EmptySaveState>(save.GetSaveState(1));
        Assert.False(File.Exists(SlotFile(1)));

        save.SaveCurrentState();
        Assert.Same(state, save.GetSaveState(1));
        Assert.IsType<GenericSaveState>(Start().GetSaveState(1));
    }

    [Fact]
    public void InjectedSlotReadsBackAndADeletedOneIsEmptyAndUnloadedFromTheModules()
    {
        SaveModule save = Start();
        string export = Json.ToJson(new GenericSaveState { UserLevel = 9, SoftCurrency = 77 }, false, true);
        save.InjectSaveState(2, export);
        save.InjectSaveState(1, "not a save");

        save = Start();
        var injected = Assert.IsType<GenericSaveState>(save.GetSaveState(2));
        Assert.Equal(9, injected.UserLevel);
        Assert.IsType<EmptySaveState>(save.GetSaveState(1));

        ReadyModules(typeof(UnloadProbeModule));
        UnloadProbeModule module = MonoSingleton<UnloadProbeModule>.Instance;
        Play(save, 2);
        save.DeleteSaveState(2);

        Assert.Equal(1, module.Unloaded);
        Assert.False(save.IsSaveStateLoaded);
        Assert.IsType<EmptySaveState>(save.GetSaveState(2));
        Assert.False(File.Exists(SlotFile(2)));
    }

    [Fact]
    public void UnreadableFileIsReportedAndKeptWhileANewGameStarts()
    {
        Directory.CreateDirectory(m_DataPath);
        File.WriteAllBytes(SlotFile(0), new byte[] { 1, 2, 3 });

        SaveModule save = Start();
        var unreadable = Assert.IsType<UnreadableSaveState>(save.GetSaveState(0));
        Assert.Equal(ESaveGameIssueType.FileReadError, unreadable.IssueType);

        Play(save, 0);
        Assert.True(save.IsNewSaveState);
        save.SaveCurrentState(true);

        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(SlotFile(0) + ".unreadable"));
        Assert.IsType<GenericSaveState>(Start().GetSaveState(0));
    }

    [Fact]
    public void UnreadableSlotIsLoadedFromItsNewestBackup()
    {
        SaveModule save = Start();
        GenericSaveState state = Play(save, 0);
        state.SoftCurrency = 10;
        save.ForceBackupNextSave();
        save.SaveCurrentState(true);
        state.SoftCurrency = 20;
        save.ForceBackupNextSave();
        save.SaveCurrentState(true);
        state.SoftCurrency = 30;
        save.SaveCurrentState(true);
        File.WriteAllText(SlotFile(0), "damaged");

        save = Start();
        Assert.IsType<UnreadableSaveState>(save.GetSaveState(0));
        GenericSaveState loaded = Play(save, 0);

        Assert.False(save.IsNewSaveState);
        Assert.Equal(20, loaded.SoftCurrency);
    }

    [Fact]
    public void SavesWaitWhileTheProcessIsPausedAndForTheSaveInterval()
    {
        SaveModule save = Start();
        GenericSaveState state = Play(save, 0);
        save.PauseSaveProcess();
        save.SaveCurrentState(true);
        Assert.False(File.Exists(SlotFile(0)));

        save.ResumeSaveProcess();
        EngineLoop.Step();
        Assert.Equal(1, state.TotalSavesCount);

        // Within the configured interval (5 s) a save that is not asked for at once waits.
        save.SaveCurrentState();
        EngineLoop.Run(30);
        Assert.Equal(1, state.TotalSavesCount);
        EngineLoop.Run(200, () => state.TotalSavesCount == 2);
        Assert.Equal(2, state.TotalSavesCount);
        Assert.True(Time.unscaledTime >= 5f);
    }

    [Fact]
    public void UserSettingsAreKeptAcrossARestartApartFromTheSlots()
    {
        SaveModule save = Start();
        Assert.Equal(1f, save.UserSettings.SavedData.MusicVolume);
        save.UserSettings.SavedData.MusicVolume = 0.25f;
        save.UserSettings.SavedData.IsNotifications = false;
        save.UserSettings.UpdateLastKnownVersion("1.2.3");
        save.UserSettings.UpdateCloudSyncing(false);
        save.UserSettings.Save();
        save.ClearSaveStates();

        UserSettings settings = Start().UserSettings.SavedData;
        Assert.Equal(0.25f, settings.MusicVolume);
        Assert.False(settings.IsNotifications);
        Assert.Equal("1.2.3", settings.LastKnownVersion);
        Assert.False(settings.IsCloudSyncing);
    }

    [Fact]
    public void AnalyticsAreStoredInEitherFormatAndADamagedRecordStartsAgain()
    {
        Start();
        foreach (ESaveTechnology technology in new[] { ESaveTechnology.JsonFullSerializer, ESaveTechnology.BinaryFormatter })
        {
            var stream = new LocalAnalyticsStream(technology);
            stream.Load();
            stream.SavedData.BattleWon = 4;
            stream.Save();
            stream.Close();

            stream = new LocalAnalyticsStream(ESaveTechnology.JsonFullSerializer);
            stream.Load();
            Assert.Equal(4, stream.SavedData.BattleWon);
            stream.Close();
        }

        File.WriteAllText(Path.Combine(m_DataPath, "Analytics_Qu.svg"), "damaged");
        var damaged = new LocalAnalyticsStream(ESaveTechnology.JsonFullSerializer);
        damaged.Load();
        Assert.Equal(0, damaged.SavedData.BattleWon);
    }
}
