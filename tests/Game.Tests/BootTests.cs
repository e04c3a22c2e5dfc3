/*
 * Boots ApplicationManager from spawners against a GameServer started for each test, then checks
 * the boot result and the services the manager provides. The constructor gives each test a fresh
 * EngineLoop and a server whose current and minimum versions equal Application.version; Dispose
 * resets the loop and stops the server, so nothing carries over. ManagerPrefab wires the status
 * fetcher, module launcher and network checker to that server, and Spawn instantiates spawners.
 * RunUntil steps frames while real time also passes, because the server replies on another thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game's start (003): spawner, ApplicationManager, game status from the server stand-in, version
/// gate, module launch, ready; and the services the manager gives (delayed calls, coroutines, pause).
/// </summary>
public class BootTests : IDisposable
{
    /// <summary>A module prefab's component: records whether the application was ready when it woke.</summary>
    public class ProbeModule : MonoBehaviour
    {
        /// <summary>
        /// Static so that every module instance in a test appends to the same list; the constructor
        /// clears it before each test.
        /// </summary>
        public static readonly List<bool> Awoken = new List<bool>();
        private void Awake() { Awoken.Add(ApplicationManager.Instance.IsReady); }
    }

    private readonly GameServer m_Server;

    public BootTests()
    {
        EngineLoop.Reset();
        ProbeModule.Awoken.Clear();
        m_Server = GameServer.Start();
        // With both versions equal to the running build's, the build is neither behind the current
        // version nor below the minimum.
        m_Server.CurrentVersion = Application.version;
        m_Server.MinimumVersion = Application.version;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        m_Server.Dispose();
    }

    private static RData ModulePrefab(string aName)
    {
        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject(aName);
            prefab.AddComponent<ProbeModule>();
            Resources.Register("Tests/Boot/" + aName, prefab);
        }
        // The key carries the BootTests. prefix and points at Tests/Boot plus the name, matching
        // the Resources path registered just above.
        RDataDictionary.AddValue("BootTests." + aName, new RDataValue("Tests/Boot", aName, typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources));
        return new RData("BootTests." + aName);
    }

    /// <summary>The manager prefab: ApplicationManager with its fetcher (server map on the stand-in), checker and module launcher.</summary>
    private GameObject ManagerPrefab(params string[] aModules)
    {
        // CreateInstance with true permits a non-public constructor. Reflection then writes the
        // private m_ServerList with a single PROD entry aimed at the test server's base URL.
        ServerMap serverMap = (ServerMap)Activator.CreateInstance(typeof(ServerMap), true);
        typeof(ServerMap).GetField("m_ServerList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(serverMap, new[] { new ServerEntry { m_Name = "PROD", m_Where2GoURL = m_Server.BaseUrl, m_Where2GoName = "conman" } });
        // The cheat module is always built in addition to the requested modules, and the boot test
        // expects it to launch first.
        RData cheat = ModulePrefab("CheatModule");
        List<RData> modules = new List<RData>();
        foreach (string module in aModules) modules.Add(ModulePrefab(module));

        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject("ApplicationManager");
            ApplicationManager manager = prefab.AddComponent<ApplicationManager>();
            manager.GameStatusFetcher = prefab.AddComponent<GameStatusFetcher>();
            manager.GameStatusFetcher.ServerMap = serverMap;
            manager.ModuleLauncher = prefab.AddComponent<ModuleLauncher>();
            manager.ModuleLauncher.ContainerName = "Modules";
            manager.ModuleLauncher.CheatModuleRData = cheat;
            manager.ModuleLauncher.ModuleList = modules;
            prefab.AddComponent<NetworkChecker>().PingUrl = m_Server.PingUrl;
            // The version checker, once its popups are in the build (ApplicationManager.VersionCheck.cs).
            Type checker = typeof(ApplicationManager).Assembly.GetType("GameVersionChecker");
            // GetType returns null when the assembly has no GameVersionChecker type, and the field
            // is set only when that type exists.
            if (checker != null) typeof(ApplicationManager).GetField("GameVersionChecker").SetValue(manager, prefab.AddComponent(checker));
            return prefab;
        }
    }

    /// <summary>Steps frames until the condition holds; the server answers on its own thread, so real time passes too.</summary>
    private static bool RunUntil(Func<bool> aDone)
    {
        // Gives up after 2000 steps with 5 ms sleeps, which is about ten seconds of real time. The
        // condition is checked again on return, so one met on the last step still counts.
        for (int i = 0; i < 2000 && !aDone(); i++)
        {
            EngineLoop.Step();
            Thread.Sleep(5);
        }
        return aDone();
    }

    /// <summary>Spawns the manager as the scenes' spawners do (each scene has one); returns the manager, not ready yet.</summary>
    private static ApplicationManager Spawn(GameObject aManagerPrefab, int aSpawners = 1)
    {
        GameObject spawner;
        using (EngineLoop.AssetScope())
        {
            spawner = new GameObject("Spawner");
            spawner.AddComponent<ApplicationManagerSpawner>().ManagerGameObject = aManagerPrefab;
        }
        // Each spawner copy is instantiated separately; with two copies, the boot test checks that
        // one manager survives and no spawner remains.
        for (int i = 0; i < aSpawners; i++) Object.Instantiate(spawner);
        // Instance is read straight after spawning, so the manager exists but only becomes ready
        // as boot runs over later frames.
        return ApplicationManager.Instance;
    }

    [Fact]
    public void BootMakesOneManagerLaunchesTheModulesCheatFirstThenIsReady()
    {
        GameObject prefab = ManagerPrefab("ResourceModule", "TimeModule");
        ApplicationManager manager = Spawn(prefab, 2);
        int readyCount = 0;
        manager.ApplicationReady += () => readyCount++;
        // The extra Step after IsReady turns true checks that ApplicationReady is not raised a
        // second time on a later frame.
        Assert.True(RunUntil(() => manager.IsReady));
        EngineLoop.Step();

        Assert.Single(Object.FindObjectsOfType<ApplicationManager>());
        Assert.Empty(Object.FindObjectsOfType<ApplicationManagerSpawner>());
        Assert.Equal(1, readyCount);
        // Three false entries mean CheatModule, ResourceModule and TimeModule all woke before
        // IsReady turned true.
        Assert.Equal(new[] { false, false, false }, ProbeModule.Awoken);
        Transform container = GameObject.Find("Modules").transform;
        Assert.Equal(new[] { "CheatModule", "ResourceModule", "TimeModule" }, new[] { container.GetChild(0).name, container.GetChild(1).name, container.GetChild(2).name });
        Assert.Equal(m_Server.CurrentVersion, ApplicationManager.Instance.GameStatusData.CurrentVersion);
        // The request carries the build version and a t parameter; the prefix match leaves the
        // value of t free.
        Assert.Contains(m_Server.Requests, r => r.StartsWith("/whereto/conman?build=" + Application.version + "&t="));
    }

    [Fact]
    public void StatusFetchReadsTheServerOrTellsNoNetworkFromAServerFault()
    {
        // The manager is instantiated directly and disabled before the next frame, so its Start
        // and Update never run and the fetcher is driven only by the calls below.
        GameObject manager = Object.Instantiate(ManagerPrefab());
        GameStatusFetcher fetcher = manager.GetComponent<GameStatusFetcher>();
        manager.GetComponent<ApplicationManager>().enabled = false;
        // The server will report the LocalTemplates keyword, and the fetched status data must
        // carry it.
        m_Server.Keywords = EServerKeyword.LocalTemplates;
        EngineLoop.Step();

        var statuses = new List<GameStatusFetcher.EGameStatus>();
        fetcher.GameStatusReceived += f => statuses.Add(f.GameStatus);
        fetcher.FetchGameStatus();
        Assert.True(RunUntil(() => statuses.Count == 1));
        Assert.Equal(GameStatusFetcher.EGameStatus.Playable, statuses[0]);
        Assert.True(ApplicationManager.Instance.GameStatusData.IsKeyword(EServerKeyword.LocalTemplates));
        // The server timestamp must fall within a minute either side of the current time.
        Assert.InRange(ApplicationManager.Instance.GameStatusData.ServerTimestamp, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);

        // The status server fails but the network answers: Invalid; nothing answers: no network.
        fetcher.ServerMap.ActiveServer.m_Where2GoURL = m_Server.BaseUrl + "/missing";
        fetcher.FetchGameStatus();
        Assert.True(RunUntil(() => statuses.Count == 2));
        Assert.Equal(GameStatusFetcher.EGameStatus.Invalid, statuses[1]);

        m_Server.Dispose();
        fetcher.FetchGameStatus();
        Assert.True(RunUntil(() => statuses.Count == 3));
        Assert.Equal(GameStatusFetcher.EGameStatus.NotConnectedToNetwork, statuses[2]);
    }

    /// <summary>
    /// Adds the current frame number each time it resumes and never ends on its own, so only
    /// StopCoroutine halts it.
    /// </summary>
    private static IEnumerator CountFrames(List<int> aFrames)
    {
        while (true)
        {
            aFrames.Add(Time.frameCount);
            yield return null;
        }
    }

    [Fact]
    public void ManagerRunsDelayedCallsAndCoroutinesAndTellsOfPauseAndResume()
    {
        ApplicationManager manager = Spawn(ManagerPrefab());
        Assert.True(RunUntil(() => manager.IsReady));
        var calls = new List<string>();
        manager.DelayCall(() => calls.Add("next frame"));
        manager.DelayCall(() => calls.Add("half a second"), 0.5f);
        manager.ApplicationPaused += () => calls.Add("paused");
        manager.ApplicationResumed += () => calls.Add("resumed");
        var frames = new List<int>();
        IEnumerator routine = CountFrames(frames);
        manager.StartCoroutine(routine);

        // The first Step runs the undelayed call. Twelve more frames fall short of half a second,
        // and four after that reach it.
        EngineLoop.Step();
        Assert.Equal(new[] { "next frame" }, calls);
        EngineLoop.Run(12);
        Assert.Equal(new[] { "next frame" }, calls);
        EngineLoop.Run(4);
        Assert.Equal(new[] { "next frame", "half a second" }, calls);

        // Once the coroutine is stopped, the frame list must not grow over the next two frames.
        manager.StopCoroutine(routine);
        int counted = frames.Count;
        EngineLoop.Run(2);
        Assert.Equal(counted, frames.Count);

        // Pause and resume are reported during the calls themselves, with no frame stepped.
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationPause(false);
        Assert.Equal(new[] { "next frame", "half a second", "paused", "resumed" }, calls);
    }

    /// <summary>
    /// Counts its OnUpdate calls and runs OnTick, if set, inside the update, so a tick can change
    /// registrations in the middle of a frame.
    /// </summary>
    private class Ticker : IUpdatable
    {
        public int Ticks;
        public Action OnTick;
        public void OnUpdate() { Ticks++; if (OnTick != null) OnTick(); }
    }

    [Fact]
    public void UpdateManagerTicksEachRegisteredObjectOncePerFrame()
    {
        UpdateManager updates = UpdateManager.Instance;
        var first = new Ticker();
        var second = new Ticker();
        var late = new Ticker();
        updates.Register(first);
        // Registering the same object twice must still tick it only once per frame.
        updates.Register(first);
        updates.Register(second);
        // The first unregisters the second during the frame and registers a new one.
        first.OnTick = () => { updates.Unregister(second); updates.Register(late); first.OnTick = null; };

        // Over two frames first ticks twice and second never ticks. late ticks only once, so it
        // did not run in the frame it was added in.
        EngineLoop.Step();
        EngineLoop.Step();
        Assert.Equal(new[] { 2, 0, 1 }, new[] { first.Ticks, second.Ticks, late.Ticks });

        // After first is unregistered, only late keeps ticking.
        updates.Unregister(first);
        EngineLoop.Step();
        Assert.Equal(new[] { 2, 0, 2 }, new[] { first.Ticks, second.Ticks, late.Ticks });
    }
}
