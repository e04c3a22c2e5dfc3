/*
 * Tests RData references: GUIDs are resolved through RDataDictionary, which is filled from the
 * config registered at module load and from AddValue. Objects load through ResourcesLoader, from
 * Resources or from asset bundles that a local file server supplies. Each test resets the engine
 * loop and uses its own persistentDataPath, because ResourcesLoader exists once a ProfileManager
 * does and keeps its bundle index in that folder. Bundle tests serialize an AssetBundleData config
 * into a server folder, run the update and wait by stepping frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using AllalorTools;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using OptimizedSerialization;
using UnityEngine;
using Xunit;

/// <summary>RData (018/019): GUID references read from the RData config, loaded through the registered loader with a cache, from Resources or from downloaded bundles.</summary>
public class RDataTests : IDisposable
{
    /// <summary>
    /// Maps to the crate entry of the config; the crate's Resources path is "Tests/RData" plus
    /// "Crate", which is "Tests/RData/Crate".
    /// </summary>
    private const string CRATE_GUID = "RDataTests.Crate";

    /// <summary>
    /// The project's RData config asset, in place before anything reads the dictionary (it is read
    /// once, on first use).
    /// </summary>
    [ModuleInitializer]
    internal static void RegisterRDataConfig()
    {
        RDataConfig config = ScriptableObject.CreateInstance<RDataConfig>();
        config.m_RDataConfig.Add(new RDataConfig.RDataInfos { m_RDataGUID = CRATE_GUID, m_Value = new RDataValue("Tests/RData", "Crate", typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources) });
        // An entry whose GUID is empty; building an RData from its path, name and type gives one
        // that counts as null or empty.
        config.m_RDataConfig.Add(new RDataConfig.RDataInfos { m_RDataGUID = "", m_Value = new RDataValue("Tests/RData", "NoGuid", typeof(GameObject)) });
        // Registered under the config path, so the dictionary finds this config when it reads it
        // on first use.
        Resources.Register(IglooPath.RDATA_CONFIG, config);
    }

    /// <summary>
    /// Crate's attribute repeats the crate entry's path, name and type, so ToRData resolves it to
    /// CRATE_GUID; Nothing has no attribute and gives null.
    /// </summary>
    public enum Prop
    {
        [ERData("Tests/RData", "Crate", typeof(GameObject))]
        Crate,
        Nothing
    }

    private readonly string m_PreviousDataPath;
    private readonly string m_DataPath;

    public RDataTests()
    {
        EngineLoop.Reset();
        m_PreviousDataPath = Application.persistentDataPath;
        m_DataPath = Path.Combine(Path.GetTempPath(), "rdata-" + Guid.NewGuid().ToString("N"));
        // Bundle downloads and the loader's saved index are written under this path, so each test
        // starts without files from earlier tests.
        Application.persistentDataPath = m_DataPath;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = m_PreviousDataPath;
        Directory.Delete(m_DataPath, true);
    }

    [Fact]
    public void LoadGoesThroughTheRegisteredLoaderIsCachedPerUserAndDisposed()
    {
        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        // The loader is expected to exist once a ProfileManager has been added.
        Assert.NotNull(ResourcesLoader.Instance);
        GameObject crate;
        using (EngineLoop.AssetScope())
        {
            crate = new GameObject("Crate");
            // Registered at the path that CRATE_GUID resolves to, so loading that GUID returns
            // this object.
            Resources.Register("Tests/RData/Crate", crate);
        }
        RData data = new RData(CRATE_GUID);

        Assert.NotNull(data.Load());
        Assert.NotNull(data.Load());
        // Each Load adds one reference, so two loads give a count of 2. The object need not be
        // ready yet, which is why IsLoaded is waited on next.
        Assert.Equal(2, RDataDictionary.GetRDataInstanceCount(data));
        EngineLoop.Run(10, () => data.IsLoaded);

        Assert.True(data.IsLoaded);
        Assert.Same(crate, data.target);
        data.Dispose();
        Assert.True(data.IsLoaded);
        // The first Dispose left one reference and the object stayed loaded; this second one takes
        // the count to 0 and unloads it.
        data.Dispose();
        Assert.False(data.IsLoaded);
        Assert.Equal(0, RDataDictionary.GetRDataInstanceCount(data));
    }

    [Fact]
    public void GuidDictionaryMapsBothWaysAndKeepsGuidsUnique()
    {
        RData crate = new RData(CRATE_GUID);
        Assert.Equal("Tests/RData/Crate", crate.ResourcesName);
        Assert.Equal(typeof(GameObject), crate.type);
        Assert.Equal(CRATE_GUID, new RData("Tests/RData", "Crate", typeof(GameObject)).GUID);
        Assert.True(RData.IsNullOrEmpty(new RData("Tests/RData", "NoGuid", typeof(GameObject))));
        Assert.True(RData.IsNullOrEmpty(new RData("RDataTests.Unknown")));
        Assert.Null(new RData("RDataTests.Unknown").Load());

        RDataValue barrel = new RDataValue("Tests/RData", "Barrel", typeof(GameObject));
        // CRATE_GUID is already in use, so AddValue keeps the crate entry and files the barrel
        // under a made-up GUID, "Barrel" followed by the value's hash code. The last line of this
        // test shows the crate mapping is unchanged.
        Assert.Equal(RDataAddResult.Added, RDataDictionary.AddValue(CRATE_GUID, barrel));
        Assert.Equal("Barrel" + barrel.GetHashCode(), new RData("Tests/RData", "Barrel", typeof(GameObject)).GUID);
        // A value that is already in the dictionary is not added again under a second GUID; the
        // result is None.
        Assert.Equal(RDataAddResult.None, RDataDictionary.AddValue("RDataTests.Other", barrel));
        // An empty GUID is refused with UnknowError.
        Assert.Equal(RDataAddResult.UnknowError, RDataDictionary.AddValue("", barrel));
        Assert.Equal("Tests/RData/Crate", new RData(CRATE_GUID).ResourcesName);
    }

    [Fact]
    public void EnumValueGivesTheRDataOfItsAttribute()
    {
        Assert.Equal(CRATE_GUID, Prop.Crate.ToRData().GUID);
        Assert.Null(Prop.Nothing.ToRData());
    }

    /// <summary>Steps frames until the condition holds; downloads run on their own thread, so real time passes too.</summary>
    private static bool RunUntil(Func<bool> aDone)
    {
        // At most 2000 steps with 5 ms sleeps, so a wait lasts at least about ten seconds before
        // it gives up.
        for (int i = 0; i < 2000 && !aDone(); i++)
        {
            EngineLoop.Step();
            Thread.Sleep(5);
        }
        // Checked once more after the loop, so a condition that became true on the last step still
        // counts.
        return aDone();
    }

    /// <summary>Checks the server for updates, runs aAfterCheck, then downloads every update and waits for the end.</summary>
    private static void CheckAndUpdate(ResourcesLoader aLoader, AssetBundleSettings aSettings, Action aAfterCheck)
    {
        bool checkDone = false, updateDone = false;
        Action onCheck = () => checkDone = true, onUpdate = () => updateDone = true;
        // Subscribed before the call that can raise them, so a quick completion is not missed.
        ResourcesLoader.OnCheckForUpdatesDone += onCheck;
        ResourcesLoader.OnBundleUpdateEnd += onUpdate;
        try
        {
            aLoader.CheckForUpdates(aSettings);
            Assert.True(RunUntil(() => checkDone));
            aAfterCheck();
            aLoader.UpdateAllBundle();
            Assert.True(RunUntil(() => updateDone));
        }
        finally
        {
            // These events are static; removing the handlers stops them from firing into later
            // tests.
            ResourcesLoader.OnCheckForUpdatesDone -= onCheck;
            ResourcesLoader.OnBundleUpdateEnd -= onUpdate;
        }
    }

    [Fact]
    public void BundleUpdateDownloadsFromTheServerLoadsItsAssetsAndIsKeptInTheProfile()
    {
        string server = Path.Combine(m_DataPath, "server");
        Directory.CreateDirectory(Path.Combine(server, "current"));
        byte[] bundle = { 1, 2, 3, 4 };
        Directory.CreateDirectory(Path.Combine(server, "V2"));
        // The bundle's version 2 matches the V2 folder its file is written to, while the config
        // sits in "current".
        File.WriteAllBytes(Path.Combine(server, "V2", "ui_menu.assetbundle"), bundle);
        RDataDictionary.AddValue("RDataTests.Menu", new RDataValue("UI", "Menu", typeof(GameObject).AssemblyQualifiedName, RDataValueType.AssetBundle));
        // The bundle has name, version 2, size 4 and the MD5 of its bytes; false with 0 and an
        // empty string means it has no scene file, unlike the arena bundles below.
        BundleInfos menuBundle = new BundleInfos("ui_menu.assetbundle", 2, bundle.Length, MD5Hash.GetHash(bundle), false, 0, "");
        menuBundle.m_BundleData.Add(new BundleData { m_RData = new RData("RDataTests.Menu") });
        // Version 7 is checked again after the restart, showing the config came back from the
        // profile.
        AssetBundleData config = new AssetBundleData { m_BundleVersion = 7, m_AssetBundleInfos = { menuBundle } };
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            OptzSerializerClass<AssetBundleData>.Write(writer, config);
            File.WriteAllBytes(Path.Combine(server, "current", "config.bin"), stream.ToArray());
        }
        GameObject menu;
        using (EngineLoop.AssetScope()) menu = new GameObject("Menu");
        // Maps the bundle file and asset name to menu, so the RData loaded from the bundle must be
        // this same object.
        AssetBundle.Register("ui_menu.assetbundle", "Menu", menu);
        AssetBundleSettings settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
        // A file URI that ends in a slash, so names like config.bin are appended under "current".
        settings.m_AssetsBundleRoot = new Uri(Path.Combine(server, "current") + "/").AbsoluteUri;
        settings.m_AssetsBundleName = "config.bin";

        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        ResourcesLoader loader = ResourcesLoader.Instance;
        loader.LoadConfig();
        CheckAndUpdate(loader, settings, () =>
        {
            // The one bundle to fetch is 4 bytes long.
            Assert.Equal(bundle.Length, loader.UpdateSize);
            // The server lists the menu bundle, which the local index doesn't hold yet.
            var integrity = loader.CheckFileIntegrity();
            Assert.True(RunUntil(() => integrity.isDone));
            Assert.Empty(integrity.Value);
        });
        Assert.True(loader.IsBundleAvailable("ui_menu"));
        RData data = new RData("RDataTests.Menu");
        data.Load();
        Assert.True(RunUntil(() => data.IsLoaded));
        Assert.Same(menu, data.target);
        data.Dispose();

        // A new start: the bundle is only known again after LoadConfig reads the index that the
        // update saved.
        EngineLoop.Reset();
        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        loader = ResourcesLoader.Instance;
        Assert.False(loader.IsBundleAvailable("ui_menu"));
        loader.LoadConfig();
        Assert.True(loader.IsBundleAvailable("ui_menu"));
        Assert.Equal(7, loader.AssetBundleVersion);
    }

    [Fact]
    public void StreamedSceneBundleWhoseMainFileAPreviousRunFetchedGetsItsSceneFileToo()
    {
        string server = Path.Combine(m_DataPath, "server");
        Directory.CreateDirectory(Path.Combine(server, "current"));
        Directory.CreateDirectory(Path.Combine(server, "V1"));
        byte[] scene = { 5, 6, 7 };
        File.WriteAllBytes(Path.Combine(server, "V1", "arena.unity3d"), scene);
        // The main file and the scene file use the scene bytes for both sizes and hashes. The
        // server holds only arena.unity3d, so the update can only succeed if it does not fetch the
        // main file again.
        BundleInfos arenaBundle = new BundleInfos("arena.assetbundle", 1, scene.Length, MD5Hash.GetHash(scene), true, scene.Length, MD5Hash.GetHash(scene));
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            OptzSerializerClass<AssetBundleData>.Write(writer, new AssetBundleData { m_BundleVersion = 1, m_AssetBundleInfos = { arenaBundle } });
            File.WriteAllBytes(Path.Combine(server, "current", "config.bin"), stream.ToArray());
        }
        // An earlier update fetched the bundle's main file, then stopped before the scene file.
        Directory.CreateDirectory(Path.Combine(m_DataPath, "SavedAssets", "Temp"));
        File.WriteAllBytes(Path.Combine(m_DataPath, "SavedAssets", "Temp", "arena.assetbundle"), scene);
        AssetBundleSettings settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
        settings.m_AssetsBundleRoot = new Uri(Path.Combine(server, "current") + "/").AbsoluteUri;
        settings.m_AssetsBundleName = "config.bin";
        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        ResourcesLoader loader = ResourcesLoader.Instance;
        loader.LoadConfig();
        CheckAndUpdate(loader, settings, () => { });
        // The scene file lands beside the saved assets with the server's bytes.
        Assert.Equal(scene, File.ReadAllBytes(Path.Combine(m_DataPath, "SavedAssets", "arena.unity3d")));
    }

    [Fact]
    public void StreamedLevelWhoseSceneIsNotDownloadedYetEndsWithoutACrash()
    {
        string server = Path.Combine(m_DataPath, "server", "current");
        Directory.CreateDirectory(server);
        RDataDictionary.AddValue("RDataTests.Arena", new RDataValue("Scenes", "Arena", typeof(GameObject).AssemblyQualifiedName, RDataValueType.AssetBundle));
        // The server folder holds only the config, so none of the arena's files are downloaded.
        BundleInfos arenaBundle = new BundleInfos("arena.assetbundle", 1, 4, "md5", true, 4, "scene-md5");
        arenaBundle.m_BundleData.Add(new BundleData { m_RData = new RData("RDataTests.Arena") });
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            OptzSerializerClass<AssetBundleData>.Write(writer, new AssetBundleData { m_BundleVersion = 1, m_AssetBundleInfos = { arenaBundle } });
            File.WriteAllBytes(Path.Combine(server, "config.bin"), stream.ToArray());
        }
        AssetBundleSettings settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
        settings.m_AssetsBundleRoot = new Uri(server + "/").AbsoluteUri;
        settings.m_AssetsBundleName = "config.bin";
        new GameObject("ProfileManager").AddComponent<ProfileManager>();
        ResourcesLoader.Instance.LoadConfig();
        bool checkDone = false;
        Action onCheck = () => checkDone = true;
        ResourcesLoader.OnCheckForUpdatesDone += onCheck;
        try
        {
            // The index takes the config at once; the arena's files are not downloaded.
            ResourcesLoader.Instance.UpdateRData(settings);
            Assert.True(RunUntil(() => checkDone));
        }
        finally
        {
            ResourcesLoader.OnCheckForUpdatesDone -= onCheck;
        }

        Exception crash = null;
        // Every exception is seen here, even one caught inside the loader; ?? keeps the first
        // NullReferenceException.
        EventHandler<System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs> onException = (sender, e) => crash = crash ?? (e.Exception as NullReferenceException);
        AppDomain.CurrentDomain.FirstChanceException += onException;
        try
        {
            Coroutine load = Data.LoadLevel(new RData("RDataTests.Arena"));
            // The level load has to finish; failing to find the scene must not leave it running
            // forever.
            Assert.True(RunUntil(() => load.IsDone));
        }
        finally
        {
            // Removed in finally so the handler does not watch exceptions in later tests.
            AppDomain.CurrentDomain.FirstChanceException -= onException;
        }
        Assert.Null(crash);
    }
}
