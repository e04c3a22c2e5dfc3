using System;
using System.Collections.Generic;
using System.IO;
using allalor.common.patterns;
using BelmeZa;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.convention.level;
using com.garrarel.conman.inventory.configuration;
using com.garrarel.snowstorm.versioning.census;
using Snowstorm.Serialization.Json;
using UnityEngine;
using Xunit;
using SnowstormTemplateManager = com.garrarel.snowstorm.template.TemplateManager;
using MissionTemplate = com.garrarel.conman.mission.configuration.MissionConfiguration;
using InventoryTemplate = com.garrarel.conman.inventory.configuration.InventoryConfiguration;

/// <summary>
/// The templates: the offline data shipped with the game, census-driven updates, the queries the
/// modules use, the rules read from them (levels, formulas) and the save records' JSON.
/// </summary>
public class TemplateTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so these capture the values the
    /// constructor then overwrites and Dispose restores.
    /// </summary>
    private readonly string m_PreviousDataPath = Application.persistentDataPath;
    private readonly string m_PreviousResources = Resources.Folder;
    /// <summary>
    /// A GUID-named folder keeps concurrent runs from sharing files.
    /// </summary>
    private readonly string m_TempPath = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N"));

    public TemplateTests()
    {
        EngineLoop.Reset();
        Singleton<CensusCache>.Instance.Clear();
        // Both caches are cleared, or templates and census items from an earlier test would still
        // be found.
        Singleton<SnowstormTemplateManager>.Instance.TemplateCache.Cache.Clear();
        Application.persistentDataPath = Path.Combine(m_TempPath, "data");
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = m_PreviousDataPath;
        Resources.Folder = m_PreviousResources;
        // The folder exists only if a test wrote into it; deletion is recursive.
        if (Directory.Exists(m_TempPath))
            Directory.Delete(m_TempPath, true);
    }

    /// <summary>The template manager as the boot sets it up for the shipped data.</summary>
    private static TemplateManager CreateTemplateManager()
    {
        TemplateManager manager = MonoSingleton<TemplateManager>.Instance;
        manager.OfflineModePath = "Templates";
        manager.OfflineCensusVersion = 1;
        manager.IsOfflineMode = true;
        // One engine step lets the component's start-up run with the offline settings already in
        // place.
        EngineLoop.Step();
        return manager;
    }

    /// <summary>Runs the offline loading as TemplatesOfflineLoadingStep does; returns the result codes in order.</summary>
    private static List<string> LoadOffline(TemplateManager aManager)
    {
        var results = new List<string>();
        // The file fetch is chained only on census success. A failed census therefore yields a
        // single "census …" entry, and the loop below gives up after 300 steps.
        aManager.OnTemplateCensusUpdated += code =>
        {
            results.Add("census " + code);
            if (code == ETemplateErrorCode.Success)
                aManager.FetchOfflineTemplates();
        };
        aManager.OnTemplateFilesUpdated += code => results.Add("files " + code);
        aManager.FetchOfflineTemplateCensus();
        // The loop stops at the first "files" result or after 300 steps; whatever was recorded is
        // returned either way.
        EngineLoop.Run(300, () => results.Exists(r => r.StartsWith("files")));
        return results;
    }

    [Fact]
    public void ShippedTemplatesLoadOfflineCensusFirstAndAModuleReadsItsConfiguration()
    {
        TemplateManager manager = CreateTemplateManager();
        new GameObject("SaveModule").AddComponent<SaveModule>();
        // The mission module is made ready before loading, so it can take its configuration when
        // the files arrive.
        SaveTests.ReadyModules(typeof(MissionModule));
        int filesLoaded = 0;
        manager.OnTemplateSingleFileUpdated += () => filesLoaded++;

        Assert.Equal(new[] { "census Success", "files Success" }, LoadOffline(manager));

        Assert.True(manager.IsTemplatesLoaded);
        Assert.False(manager.IsFirstTemplatesLoading);
        // One single-file event fires per census item.
        Assert.Equal(manager.CensusItemsCount, filesLoaded);
        // The mission module read its configuration template when the files were loaded.
        Assert.Equal(3, MissionModule.Instance.ActiveMissionsCount);
        Assert.Equal(1, MissionModule.Instance.Configuration.activeGroupReferenceId);
    }

    [Fact]
    public void ANewerCensusLoadsOnlyTheChangedFiles()
    {
        // A content server folder: census 1 lists two templates, census 2 changes one of them.
        string host = Path.Combine(m_TempPath, "host");
        // Census 2 bumps Missions to version 2 and keeps Inventory at 1, so there is no V2
        // Inventory file; the V1 file serves both censuses.
        WriteFile(host, "versionables/versioning/V1/census.json", Census(("Missions", 1), ("Inventory", 1)));
        WriteFile(host, "versionables/versioning/V2/census.json", Census(("Missions", 2), ("Inventory", 1)));
        WriteFile(host, "versionables/templates/V1/Missions.json", "{\"Name\":\"Missions\",\"concurrentMissions\":2}");
        WriteFile(host, "versionables/templates/V2/Missions.json", "{\"Name\":\"Missions\",\"concurrentMissions\":4}");
        WriteFile(host, "versionables/templates/V1/Inventory.json", "{\"Name\":\"Inventory\",\"initialSoftCurrency\":500}");

        var application = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        application.enabled = false; // no boot: only the game status is needed here
        application.GameStatusData = new GameStatusData { ContentHostUrl = "file://" + host, LatestCensusVersion = 1 };
        TemplateManager manager = CreateTemplateManager();
        var loadedIds = new List<string>();
        manager.OnTemplateSingleFileUpdated += () => loadedIds.Add("file");
        bool filesDone = false;
        manager.OnTemplateFilesUpdated += code => filesDone = code == ETemplateErrorCode.Success;
        // The filesDone guard limits this handler to the first load; later census results raised
        // by CheckForUpdates do not start another full fetch from here.
        manager.OnTemplateCensusUpdated += code => { if (code == ETemplateErrorCode.Success && !filesDone) manager.FetchLatestTemplates(); };
        manager.FetchLatestTemplateCensus();
        EngineLoop.Run(300, () => filesDone);
        // Census 1 lists two templates, so two files load.
        Assert.Equal(2, loadedIds.Count);
        Assert.Equal(2, manager.GetFirstTemplate<MissionTemplate>().concurrentMissions);

        var updates = new List<ETemplateErrorCode>();
        manager.OnCheckForUpdateComplete += updates.Add;
        loadedIds.Clear();
        application.GameStatusData.LatestCensusVersion = 2;
        manager.CheckForUpdates();
        // An update reports twice, UpdateStarted then UpdateComplete, so the loop waits for both.
        EngineLoop.Run(300, () => updates.Count == 2);

        Assert.Equal(new[] { ETemplateErrorCode.UpdateStarted, ETemplateErrorCode.UpdateComplete }, updates);
        // Only Missions changed version (1 to 2), so exactly one file is reloaded.
        Assert.Single(loadedIds);
        // The reloaded Missions template replaces the old one rather than being added beside it.
        Assert.Single(manager.GetTemplateList<MissionTemplate>());
        Assert.Equal(4, manager.GetFirstTemplate<MissionTemplate>().concurrentMissions);
        Assert.Equal(500, manager.GetFirstTemplate<InventoryTemplate>().initialSoftCurrency);

        // The same census again: nothing to update.
        updates.Clear();
        // LatestCensusVersion is still 2, so this check reports only NoUpdateRequire.
        manager.CheckForUpdates();
        EngineLoop.Run(300, () => updates.Count == 1);
        Assert.Equal(new[] { ETemplateErrorCode.NoUpdateRequire }, updates);
    }

    [Fact]
    public void AKnownTemplateThatCannotBeReadCancelsTheLoadingButAnUnknownClassDoesNot()
    {
        string resources = Path.Combine(m_TempPath, "Resources");
        // Only this test's temporary Resources are used; Dispose restores the shipped folder.
        Resources.Folder = resources;
        // The census lists an unknown class name, a valid Missions template, and an Inventory
        // template whose initialSoftCurrency is a string where a number is expected.
        WriteFile(resources, "Templates/versionables/versioning/V1/census.json",
            "{\"version\":1,\"items\":[" +
            "{\"id\":\"Unknown\",\"type\":\"TEMPLATE\",\"cname\":\"no.such.Template\",\"version\":1}," +
            "{\"id\":\"Missions\",\"type\":\"TEMPLATE\",\"cname\":\"" + typeof(MissionTemplate).FullName + "\",\"version\":1}," +
            "{\"id\":\"Broken\",\"type\":\"TEMPLATE\",\"cname\":\"" + typeof(InventoryTemplate).FullName + "\",\"version\":1}]}");
        WriteFile(resources, "Templates/versionables/templates/V1/Unknown.json", "{}");
        WriteFile(resources, "Templates/versionables/templates/V1/Missions.json", "{\"concurrentMissions\":2}");
        WriteFile(resources, "Templates/versionables/templates/V1/Broken.json", "{\"initialSoftCurrency\":\"many\"}");

        TemplateManager manager = CreateTemplateManager();
        // The unknown class is skipped without error, while the unreadable Inventory file fails
        // the files step.
        Assert.Equal(new[] { "census Success", "files TemplateFilesLoadingFailed" }, LoadOffline(manager));

        Assert.False(manager.IsTemplatesLoaded);
        // After the failure the census cache is empty, yet the Missions template already read
        // stays available.
        Assert.Empty(Singleton<CensusCache>.Instance.Cache.Values);
        Assert.Equal(2, manager.GetFirstTemplate<MissionTemplate>().concurrentMissions);
        Assert.Null(manager.GetFirstTemplate<InventoryTemplate>());
    }

    [Fact]
    public void TemplatesAreFoundByIdByExactTypeAndByTheirBaseType()
    {
        TemplateManager manager = CreateTemplateManager();
        LoadOffline(manager);

        Assert.Equal(42, manager.GetTemplate<RegularBooth>("Booth042").referenceId);
        Assert.Equal(42, manager.GetTemplate<AbstractBooth>("Booth042").referenceId);
        // A lookup by id must match the requested type or one of its bases; Booth042 is not a
        // FoodBooth, so null comes back.
        Assert.Null(manager.GetTemplate<FoodBooth>("Booth042"));
        Assert.Null(manager.GetTemplate<VipBooth>("NoSuchId"));

        // By exact type: a base type lists none of its subclasses' templates...
        Assert.Empty(manager.GetTemplateList<AbstractBooth>());
        Assert.Equal(10, manager.GetTemplateList<ConventionLevel>().Count);
        // ...by the type that derives from Template: all of them.
        List<AbstractBooth> booths = manager.GetTemplateListByType<AbstractBooth>();
        // The ids are sorted before comparing, since the list's order is not asserted anywhere.
        Assert.Equal(new[] { 1, 2, 10, 11, 20, 30, 42 }, booths.ConvertAll(b => b.referenceId).ToArray().Sorted());
        Assert.Equal(1, manager.GetFirstTemplate<com.garrarel.conman.vip.type.Vip>().referenceId);
    }

    [Fact]
    public void PlayerLevelComesFromExperienceAndTheEndlessLevelsFromTheFormula()
    {
        TemplateManager manager = CreateTemplateManager();
        LoadOffline(manager);

        // Shipped levels need 100, 250, 500... experience each: level 2 starts at 100, level 3 at 350.
        var table = new ExperienceTable(manager.GetTemplateList<ConventionLevel>(), 1.0);
        Assert.Equal(10, table.HighestLevel);
        // 99 is below the 100 that level 2 needs; int.MaxValue is clamped to the highest level,
        // 10.
        Assert.Equal(1, table.GetLevelFromExperience(99));
        Assert.Equal(2, table.GetLevelFromExperience(100));
        Assert.Equal(3, table.GetLevelFromExperience(350));
        Assert.Equal(10, table.GetLevelFromExperience(int.MaxValue));
        // The 250 is level 2's own step, from 100 up to 350.
        Assert.Equal(250, table.GetRequiredExperienceAtLevel(2));
        // A multiplier scales each step before it is summed: 100 × 1.5 = 150, then 250 × 1.5 = 375.
        Assert.Equal(525, new ExperienceTable(manager.GetTemplateList<ConventionLevel>(), 1.5).GetLevelLowerLimit(3));

        // After the cap, each endless level needs what the shipped formula gives (Round(5000 * 1.5, 0)).
        var paraCon = new GameObject("ParaCon").AddComponent<ParaConLevel>();
        paraCon.Initialize(manager.GetFirstTemplate<ParaConConfiguration>().experienceRequiredFormula);
        // Half way through endless level 1: 0.5 × 7500 = 3750.
        paraCon.SetUserProgression(1, 0.5f);
        Assert.Equal(7500, paraCon.ExperienceToLevelUp);
        Assert.Equal(3750, paraCon.ExperienceInThisLevel);
        // 3750 + 5000 = 8750; 7500 of it completes level 1, leaving 1250 in level 2.
        paraCon.AddExperience(5000);
        Assert.Equal(2, paraCon.Level);
        Assert.Equal(1250, paraCon.ExperienceInThisLevel);
        Assert.Equal(1250f / 7500f, paraCon.Progression);
    }

    [Fact]
    public void FormulasFallBackWhenTheyCannotBeEvaluated()
    {
        // 500 × 3 = 1500, and 1500 / 5 = 300.
        Assert.Equal(300, NCalcUtil.Evaluate("500 * 3 / 5"));
        Assert.Equal(2, NCalcUtil.Evaluate("5 / 2"));  // 2.5 rounds to even
        Assert.Equal(1.5f, NCalcUtil.EvaluateFloat("3 / 2"));
        // When an expression cannot be evaluated, the second argument comes back: an incomplete
        // expression, a parameter with no value, an empty string, or a result that is not a
        // number.
        Assert.Equal(7, NCalcUtil.Evaluate("500 *", 7));
        Assert.Equal(7, NCalcUtil.Evaluate("[lvl] * 2", 7));
        Assert.Equal(0.5f, NCalcUtil.EvaluateFloat("", 0.5f));
        Assert.Equal(-1, NCalcUtil.Evaluate("'text'", -1));

        var expression = new NCalc.Expression("Max(1, Ceiling([x] / 300))");
        expression.Parameters["x"] = 601;
        // 601 / 300 ≈ 2.003; Ceiling gives 3 and Max(1, 3) gives 3.
        Assert.Equal(3, NCalcUtil.Evaluate(expression, 0));
    }

    [Fact]
    public void ASaveRecordIsWrittenWithItsShortKeysAndReadBackEqual()
    {
        var reward = new RewardData { Type = ERewardType.HardCurrency, Quantity = 5, SpecificId = 3, CustomizationId = 2 };

        string json = Json.ToJson(reward, false, true);
        // The enum is written by name and each field under its short key.
        Assert.Equal("{\"t\":\"HardCurrency\",\"q\":5,\"sid\":3,\"cid\":2}", json);

        RewardData read = Json.FromJson<RewardData>(json);
        // The tuple compares all four fields in one assertion.
        Assert.Equal((reward.Type, reward.Quantity, reward.SpecificId, reward.CustomizationId), (read.Type, read.Quantity, read.SpecificId, read.CustomizationId));

        // Inside a list the converter is used as well; a missing key leaves the default; the text
        // after the first JSON value (the cloud upload's ";;;" part) is not read.
        List<RewardData> list = Json.FromJson<List<RewardData>>("[{\"t\":\"SoftCurrency\",\"q\":7}];;;{\"other\":1}");
        Assert.Equal((ERewardType.SoftCurrency, 7, 0), (list[0].Type, list[0].Quantity, list[0].SpecificId));
        // Assert.Throws needs exactly System.Exception, so this also fixes the thrown type.
        Assert.Throws<Exception>(() => Json.FromJson<RewardData>("not json"));
    }

    /// <summary>
    /// Builds a census JSON with no version field: the id "Missions" maps to MissionTemplate's
    /// class name and any other id maps to InventoryTemplate's.
    /// </summary>
    private static string Census(params (string Id, int Version)[] aItems)
    {
        var items = new List<string>();
        foreach (var item in aItems)
        {
            Type type = item.Id == "Missions" ? typeof(MissionTemplate) : typeof(InventoryTemplate);
            items.Add("{\"id\":\"" + item.Id + "\",\"type\":\"TEMPLATE\",\"cname\":\"" + type.FullName + "\",\"version\":" + item.Version + "}");
        }
        return "{\"items\":[" + string.Join(",", items) + "]}";
    }

    private static void WriteFile(string aRoot, string aPath, string aText)
    {
        string path = Path.Combine(aRoot, aPath);
        // Missing parent directories are created first, so nested census and template paths can be
        // written in one call.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, aText);
    }
}

internal static class TemplateTestsExtensions
{
    /// <summary>
    /// Sorts the array in place and returns the same array, so it can be used inside an assertion.
    /// </summary>
    public static int[] Sorted(this int[] aValues)
    {
        Array.Sort(aValues);
        return aValues;
    }
}
