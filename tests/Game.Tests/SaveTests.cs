using System;
using System.Collections.Generic;
using System.IO;
using allalor.common.patterns;
using BelmeZa;
using com.garrarel.snowstorm.versioning.census;
using Snowstorm.Serialization.Json;
using UnityEngine;
using Xunit;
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
        EngineLoop.Reset();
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
    private static void ReadyModules(params Type[] aModules)
    {
        ApplicationManager manager = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        manager.enabled = false;
        manager.GameStatusData = new GameStatusData { ServerTimestamp = ServerTime };
        foreach (Type module in aModules)
            new GameObject(module.Name).AddComponent(module);
        var ready = (Action)typeof(ApplicationManager).GetField("ApplicationReady", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);
        ready();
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

    [Fact]
    public void RunningGameIsSavedAndLoadedBackWithItsBoothsCurrenciesLevelAndMissions()
    {
        SaveModule save = Start();
        ReadyModules(typeof(TimeModule));
        Play(save, 0);
        int boothId = SaveUtil.GetUniqueId();
        // TimeModule writes the times; the modules that keep booths, currencies, level and
        // missions are not in the build yet, so this plays their part of the save.
        save.SaveStateSaving += state =>
        {
            state.BoothList = new List<BoothData> { new BoothData { UniqueId = boothId, ReferenceIdentifier = 42, GridX = 3, GridZ = 4, IsBuilt = true } };
            state.SoftCurrency = 1234;
            state.HardCurrency = 56;
            state.UserLevel = 7;
            state.MissionList = new List<MissionData> { new MissionData { ReferenceIdentifier = 5, Progress = 2, Target = 3 } };
        };
        save.SaveCurrentState(true);

        save = Start();
        ReadyModules(typeof(TimeModule));
        var order = new List<string>();
        save.SaveStateLoading += state => order.Add("loading " + state.SoftCurrency);
        save.SaveStateLoaded += state => order.Add("loaded " + state.UserLevel);
        GenericSaveState loaded = Play(save, 0);

        Assert.False(save.IsNewSaveState);
        Assert.Equal(new[] { "loading 1234", "loaded 7" }, order);
        BoothData booth = Assert.Single(loaded.BoothList);
        Assert.Equal(new[] { boothId, 42, 3, 4 }, new[] { booth.UniqueId, booth.ReferenceIdentifier, booth.GridX, booth.GridZ });
        Assert.True(booth.IsBuilt);
        Assert.Equal(56, loaded.HardCurrency);
        MissionData mission = Assert.Single(loaded.MissionList);
        Assert.Equal(new[] { 5, 2, 3 }, new[] { mission.ReferenceIdentifier, mission.Progress, mission.Target });
        Assert.Equal(1, loaded.TotalSavesCount);
        Assert.InRange(loaded.StartTimestamp, ServerTime * 1000d, loaded.LastSaveTimestamp);
        Assert.InRange(loaded.LastSaveTimestamp, ServerTime * 1000d, ServerTime * 1000d + 60000);
        Assert.Equal(boothId + 1, SaveUtil.GetUniqueId());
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
