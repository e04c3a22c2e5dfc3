using System;
using System.IO;
using System.Text;
using com.garrarel.snowstorm.versioning.unity;
using com.garrarel.snowstorm.versioning.unity.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;
using UnityEngine;
using Xunit;

/// <summary>The versioned JSON loader (025): local resources, the on-disk versioned cache and web (file://) loads with retries.</summary>
public class JsonLoaderTests : IDisposable
{
    private readonly string m_PreviousDataPath;
    private readonly string m_DataPath;

    public JsonLoaderTests()
    {
        EngineLoop.Reset();
        m_PreviousDataPath = Application.persistentDataPath;
        // A fresh GUID in the folder name keeps runs apart; Dispose deletes the folder
        // recursively.
        m_DataPath = Path.Combine(Path.GetTempPath(), "jsonloader-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = m_DataPath;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = m_PreviousDataPath;
        Directory.Delete(m_DataPath, true);
    }

    private static string Load(UnityJSONLoader<JSONLoadingScript> aLoader, string aPath, int aVersion)
    {
        string result = null;
        int calls = 0;
        aLoader.Load(aPath, aVersion, text => { result = text; calls++; });
        // Allows up to 120 frames for the callback, then 20 more, so that a late second callback
        // would fail the count check.
        EngineLoop.Run(120, () => calls > 0);
        EngineLoop.Run(20);
        Assert.Equal(1, calls);
        return result;
    }

    [Fact]
    public void LoadsFromALocalPathAndFromTheVersionedCache()
    {
        // The resource is registered without the .json extension under the loader's base path, and
        // the loader is then asked for versioning/V1/local.json.
        Resources.Register("versionables/versioning/V1/local", new TextAsset("{\"local\":1}"));
        var loader = new UnityJSONLoader<JSONLoadingScript>("versionables/", new GameObject("Templates"));
        Assert.Equal("{\"local\":1}", Load(loader, "versioning/V1/local.json", 1));

        // The cache entry is stored as /census.json at version 3, and the later request for
        // versioning/V3/census.json at version 3 is answered from it.
        WwwCache.WriteCache("/census.json", 3, Encoding.UTF8.GetBytes("{\"census\":3}"));
        // The server folder does not exist: only the cached copy can answer.
        loader.SetBasepath("file://" + Path.Combine(m_DataPath, "no-server") + "/");
        Assert.Equal("{\"census\":3}", Load(loader, "versioning/V3/census.json", 3));
    }

    [Fact]
    public void WebLoadsCacheTheNewestVersionAndFailuresEndInNullAfterTheRetries()
    {
        string server = Path.Combine(m_DataPath, "server");
        Directory.CreateDirectory(Path.Combine(server, "V1"));
        Directory.CreateDirectory(Path.Combine(server, "V2"));
        File.WriteAllText(Path.Combine(server, "V1", "census.json"), "one");
        File.WriteAllText(Path.Combine(server, "V2", "census.json"), "two");
        var loader = new UnityJSONLoader<JSONLoadingScript>("file://" + server + "/", new GameObject("Templates"), 1, 0.25f);

        Assert.Equal("one", Load(loader, "V1/census.json", 1));
        Assert.True(WwwCache.HasFileCached("/census.json", 1));

        // Loading version 2 of the same file replaces the cached version 1, so only the newest
        // version stays on disk.
        Assert.Equal("two", Load(loader, "V2/census.json", 2));
        Assert.False(WwwCache.HasFileCached("/census.json", 1));
        Assert.True(WwwCache.HasFileCached("/census.json", 2));

        // The server folder has no V3, so the load ends with a null text and nothing is cached.
        Assert.Null(Load(loader, "V3/census.json", 3));
        Assert.False(WwwCache.HasFileCached("/census.json", 3));
    }
}
