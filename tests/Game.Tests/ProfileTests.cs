/*
 * Tests ProfileManager and the SaveMethodAdvanced it exposes as InstanceAdvanced. Each test points
 * Application.persistentDataPath at a fresh temp folder and calls StartProfiles again whenever it
 * needs a new launch, so what one start saves has to come back from disk at the next. The tests
 * cover a selected profile surviving a restart, profiles found from their folders, a truncated
 * file, and files made of separately versioned blocks.
 */
using System;
using System.IO;
using System.Text;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>Profiles and save files (016): one encrypted file per save holding each manager's versioned block.</summary>
public class ProfileTests : IDisposable
{
    /// <summary>
    /// The data path from before the test, put back in Dispose so later tests don't write into this
    /// test's folder.
    /// </summary>
    private readonly string m_PreviousDataPath;
    private readonly string m_DataPath;

    public ProfileTests()
    {
        EngineLoop.Reset();
        m_PreviousDataPath = Application.persistentDataPath;
        m_DataPath = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));
        // Set after the reset and before any ProfileManager exists, so every save and load in the
        // test goes to the temp folder.
        Application.persistentDataPath = m_DataPath;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = m_PreviousDataPath;
        Directory.Delete(m_DataPath, true);
    }

    /// <summary>A fresh ProfileManager, as at start: Awake registers the global file and loads it.</summary>
    private static ProfileManager StartProfiles()
    {
        // Resetting first drops the previous instance, so the new component acts as a fresh start
        // and reads only what is on disk.
        EngineLoop.Reset();
        return new GameObject("ProfileManager").AddComponent<ProfileManager>();
    }

    /// <summary>
    /// The global file that the profile selection is written to; the tests read it, cut it short or
    /// delete it.
    /// </summary>
    private string GlobalFile { get { return Path.Combine(m_DataPath, "BaseGlobalFile_Ad.svg"); } }

    [Fact]
    public void SelectedProfileIsSavedEncryptedAndLoadedAtNextStart()
    {
        ProfileManager profiles = StartProfiles();
        Assert.Equal("Guest", profiles.CurrentUser);

        // Set before SelectProfile so the save it triggers carries the flag; it is checked after
        // the restart.
        profiles.FirstLoadComplete = true;
        profiles.SelectProfile("Alice");

        byte[] file = File.ReadAllBytes(GlobalFile);
        // The name does not appear as UTF-8 text in the raw bytes, so the file is not stored as
        // plain text.
        Assert.DoesNotContain("Alice", Encoding.UTF8.GetString(file));

        profiles = StartProfiles();
        Assert.Equal("Alice", profiles.CurrentUser);
        Assert.True(profiles.FirstLoadComplete);
        Assert.Equal(new[] { "Alice" }, profiles.GetProfiles);
    }

    [Fact]
    public void ProfileFoldersOnDiskAreListedWhenTheGlobalFileIsLost()
    {
        StartProfiles().SelectProfile("Alice");
        SaveMethodAdvanced saves = ProfileManager.InstanceAdvanced;
        // The save below is made while Alice is selected, so Alice gets a folder on disk; once the
        // global file is deleted, the next start can only find Alice there.
        saves.Register(new SaveMethodGlobal.RegistrationInfo("/", "Progress", "Level", (r, v) => { }, w => w.Write(3), () => { }, 0, true, false));
        Assert.Equal(ESaveResult.Success, saves.SaveDataToFile("/", "Progress", true));
        File.Delete(GlobalFile);

        Assert.Equal(new[] { "Alice" }, StartProfiles().GetProfiles);
    }

    [Fact]
    public void CorruptFileIsReportedAndTheProfileStartsFromDefaults()
    {
        StartProfiles().SelectProfile("Alice");
        byte[] file = File.ReadAllBytes(GlobalFile);
        // Drops the last three bytes, so the file can no longer be read in full.
        File.WriteAllBytes(GlobalFile, file[..^3]);

        ProfileManager profiles = StartProfiles();

        Assert.Equal("Guest", profiles.CurrentUser);
        Assert.Equal(ELoadResult.ReadFileError, ProfileManager.InstanceAdvanced.LoadDataFromFile("/", "BaseGlobalFile", false));
    }

    [Fact]
    public void PartialSaveRewritesOneBlockAndLoadGivesEachItsVersionOrReset()
    {
        StartProfiles();
        SaveMethodAdvanced saves = ProfileManager.InstanceAdvanced;
        string gold = "100", gems = "5";
        int goldVersion = -1, starsResets = 0;
        // Gold is registered with version 3 and Gems with version 1; the read callback records the
        // version it is given.
        saves.Register(new SaveMethodGlobal.RegistrationInfo("/", "Wallet", "Gold",
            (r, v) => { gold = r.ReadString(); goldVersion = v; }, w => w.Write(gold), () => gold = "reset", 3, false, false));
        saves.Register(new SaveMethodGlobal.RegistrationInfo("/", "Wallet", "Gems",
            (r, v) => gems = r.ReadString(), w => w.Write(gems), () => gems = "reset", 1, false, false));

        Assert.Equal(ESaveResult.Success, saves.SaveDataToFile("/", "Wallet", false));
        gold = "250";
        gems = "9";
        // Rewrites only the Gold block ("250"). The Gems block keeps the "5" from the full save,
        // so the "9" set above is never stored.
        Assert.Equal(ESaveResult.Success, saves.SavePartialFile("/", "Wallet", "Gold", false));
        // Stars is registered after both saves, so the file has no block for it and the load calls
        // its reset once.
        saves.Register(new SaveMethodGlobal.RegistrationInfo("/", "Wallet", "Stars", (r, v) => { }, w => { }, () => starsResets++, 0, false, false));
        // Cleared so the asserted values can only come from the load.
        gold = gems = "";

        Assert.Equal(ELoadResult.Success, saves.LoadDataFromFile("/", "Wallet", false));
        Assert.Equal("250", gold);
        Assert.Equal(3, goldVersion);
        Assert.Equal("5", gems);
        Assert.Equal(1, starsResets);

        File.Delete(Path.Combine(m_DataPath, "Wallet_Ad.svg"));
        // With the file gone the load reports FileNotFound and resets the registered blocks: gold
        // becomes "reset".
        Assert.Equal(ELoadResult.FileNotFound, saves.LoadDataFromFile("/", "Wallet", false));
        Assert.Equal("reset", gold);
        Assert.Equal(ELoadResult.NoRegistrationForFile, saves.LoadDataFromFile("/", "Missing", false));
    }
}
