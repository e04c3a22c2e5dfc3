/*
 * Tests the RData launcher component. It resolves a list of RData prefabs and instantiates them
 * under its own object one at a time, waiting for each instance's delayed action to complete
 * before starting the next. When all are launched, it raises OnTargetsLaunched once, releases its
 * RData references and removes its own component, while the spawned children stay.
 */
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.CommonInterface.Common;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Xunit;

/// <summary>The launcher (012): RData loaded, then instantiated one by one, each waiting for its delayed actions.</summary>
public class LauncherTests
{
    /// <summary>A delayed action that completes after three updates.</summary>
    public class ThreeFrameAction : MonoBehaviour, IDelayedAction
    {
        /// <summary>
        /// Counts frames: IsCompleted turns true on the third Update, and ValueProgression goes 0,
        /// 1/3, 2/3, then 1.
        /// </summary>
        public int m_Updates;
        private void Update() { m_Updates++; }
        public bool IsCompleted { get { return m_Updates >= 3; } }
        public bool ErrorFound { get { return false; } }
        public float ValueProgression { get { return m_Updates / 3f; } }
    }

    private static RData Prefab(string aName, bool aDelayed)
    {
        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject(aName);
            if (aDelayed) prefab.AddComponent<ThreeFrameAction>();
            Resources.Register("Tests/Launcher/" + aName, prefab);
        }
        // The dictionary entry maps the id to the Tests/Launcher folder and the prefab name
        // registered above.
        RDataDictionary.AddValue("LauncherTests." + aName, new RDataValue("Tests/Launcher", aName, typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources));
        return new RData("LauncherTests." + aName);
    }

    [Fact]
    public void LaunchesEachTargetAfterThePreviousOneCompletedThenReleasesAndRemovesItself()
    {
        EngineLoop.Reset();
        RData slow = Prefab("Slow", true);
        RData plain = Prefab("Plain", false);
        GameObject root = new GameObject("Launcher");
        RDataLauncher launcher = root.AddComponent<RDataLauncher>();
        launcher.m_List = new List<RData> { slow, plain };
        int launched = 0;
        launcher.OnTargetsLaunched += aLauncher => launched++;

        // Waits for the first child. Slow carries ThreeFrameAction, so Plain has not been
        // instantiated yet.
        EngineLoop.Run(20, () => root.transform.childCount > 0);
        Assert.Equal("Slow(Clone)", root.transform.GetChild(0).name);
        Assert.Equal(2, launcher.CountObjectLoading);
        EngineLoop.Step();
        // One frame later there is still only Slow, because its action needs three updates;
        // progression reads 0 at this point.
        Assert.Equal(1, root.transform.childCount);
        Assert.Equal(0, launcher.ProgressionLoading);

        EngineLoop.Run(20, () => launcher == null);
        Assert.True(launcher == null);
        Assert.Equal(1, launched);
        Assert.Equal(2, root.transform.childCount);
        Assert.Equal("Plain(Clone)", root.transform.GetChild(1).name);
        // After the launcher has released it, Slow has no live instance left in RDataDictionary.
        Assert.Equal(0, RDataDictionary.GetRDataInstanceCount(slow));
    }
}
