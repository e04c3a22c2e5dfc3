/*
 * Runs the inventory on a bare set of modules instead of the full boot: a temporary data folder
 * and the build's Resources folder, the save, application, time and inventory modules, the ready
 * event raised by hand, and templates fetched offline before slot 1 is loaded. The test then adds
 * experience, tries to overspend, and checks that the save's fields match the inventory.
 */
using System;
using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's inventory (InventoryModule) on the shipped templates and a new save slot: earning
/// experience levels up, spending refuses when short, and both are written back to the save.
/// </summary>
public class InventoryTests : IDisposable
{
    /// <summary>
    /// The global engine paths are kept here so Dispose can put them back for the tests that run
    /// after this one.
    /// </summary>
    private readonly string m_PreviousDataPath = Application.persistentDataPath;
    private readonly string m_PreviousResources = Resources.Folder;
    /// <summary>
    /// A Guid in "N" form gives each test instance its own folder, so saves from earlier runs are
    /// never loaded.
    /// </summary>
    private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "inventory-" + Guid.NewGuid().ToString("N"));

    public InventoryTests()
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

    [Fact]
    public void ExperienceRaisesTheLevelAndSpendingMoreThanOwnedIsRefused()
    {
        SaveModule save = SaveTests.Start();
        ApplicationManager manager = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        manager.enabled = false;
        manager.GameStatusData = new GameStatusData { ServerTimestamp = 1700000000 };
        new GameObject("TimeModule").AddComponent<TimeModule>();
        InventoryModule inventory = new GameObject("InventoryModule").AddComponent<InventoryModule>();
        ((Action)typeof(ApplicationManager).GetField("ApplicationReady", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager))();
        MonoSingleton<TimeModule>.Instance.InitializeServerTime();
        // The templates are read again once the modules listen, as after the boot.
        bool loaded = false;
        MonoSingleton<TemplateManager>.Instance.OnTemplateFilesUpdated += code => loaded = true;
        MonoSingleton<TemplateManager>.Instance.FetchOfflineTemplates();
        // Up to 300 frames, stopping as soon as the templates report that they have been updated.
        EngineLoop.Run(300, () => loaded);
        save.SelectSaveState(1);
        save.LoadSaveState(1);
        save.ResumeSaveProcess();

        // Levels 1-3 need 100 then 250 experience (ConventionLevel templates).
        int levelChanges = 0;
        inventory.LevelChanged += () => levelChanges++;
        Assert.Equal(1, inventory.UserLevel);
        inventory.AddExperience(99);
        Assert.Equal(1, inventory.UserLevel);
        // Experience is 99, then 225 after this call: that passes the 100 needed for level 2 and
        // leaves 125 of the next 250, which is the 0.5 progression checked below.
        inventory.AddExperience(1 + 125);
        Assert.Equal(2, inventory.UserLevel);
        Assert.Equal(0.5f, inventory.CurrentLevelProgression, 3);
        Assert.Equal(1, levelChanges);

        // The slot starts with 20 hard currency (Inventory template).
        Currency hard = inventory.GetCurrency(ECurrencyType.Hard);
        Assert.Same(inventory.HardCurrency, hard);
        // Taking 21 from 20 is refused, and the quantity stays unchanged.
        hard.Substract(21);
        Assert.Equal(20, hard.Quantity);

        save.SaveCurrentState(true);
        Assert.Equal(2, save.ActiveSaveState.UserLevel);
        Assert.Equal(0.5f, save.ActiveSaveState.LevelProgression, 3);
        // Soft currency is never touched by the test, so the slot's starting amount of 1000 is
        // what gets saved.
        Assert.Equal(1000, save.ActiveSaveState.SoftCurrency);
    }
}
