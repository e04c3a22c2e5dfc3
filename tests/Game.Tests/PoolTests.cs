/*
 * Tests pools handed out by PoolManager's named groups. A pool is added to a group with a prefab,
 * an id, a start quantity and an option that picks its kind, and the group then loads over frames
 * before instances are taken and released. Basic pools grow past their start size, capped pools
 * return null when empty, and cycling pools take back their oldest instance. PoolGroupBehavior
 * builds the same from RData settings.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Xunit;

/// <summary>The pools (015): a PoolGroup from the PoolManager handing out and taking back prefab copies.</summary>
public class PoolTests
{
    public class PooledThing : MonoBehaviour
    {
        public int m_EnteredPool;
        /// <summary>
        /// Counts OnEnterPool calls, which the pool sends when it takes an instance back, as the
        /// assertions below show.
        /// </summary>
        void OnEnterPool() { m_EnteredPool++; }
    }

    private static GameObject MakePrefab()
    {
        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject("Thing");
            prefab.AddComponent<PooledThing>();
            return prefab;
        }
    }

    private static PoolGroup LoadedGroup(GameObject aPrefab, int aStartQuantity, IPoolOption aOption)
    {
        PoolGroup group = PoolManager.Instance.GetPoolGroup("Things");
        group.AddPool(aPrefab, "thing", aStartQuantity, aOption);
        group.Load();
        // Loading is spread over frames; waits up to 10 for it.
        EngineLoop.Run(10, () => group.IsLoaded);
        Assert.True(group.IsLoaded);
        return group;
    }

    [Fact]
    public void BasicPoolGrowsOnDemandAndReusesReleasedInstances()
    {
        EngineLoop.Reset();
        PoolGroup group = LoadedGroup(MakePrefab(), 2, EPoolType.BasicPool.PoolOption);
        Transform parent = new GameObject("Parent").transform;

        GameObject a = group.GetInstance("thing", parent);
        GameObject b = group.GetInstance("thing", parent);
        // The third request exceeds the start quantity of 2, so the basic pool creates one more,
        // named with index 2 and marked extra.
        GameObject extra = group.GetInstance("thing", parent);
        Assert.NotSame(a, b);
        Assert.Equal("Thing[2] (extra)", extra.name);
        Assert.True(a.activeSelf);
        Assert.Same(parent, a.transform.parent);

        group.ReleaseInstance(a);
        // Release deactivates the instance and parks it at -1000 on every axis.
        Assert.False(a.activeSelf);
        Assert.Equal(new Vector3(-1000, -1000, -1000), a.transform.position);
        Assert.Equal(1, a.GetComponent<PooledThing>().m_EnteredPool);
        // Releasing an instance that is already in the pool does not send OnEnterPool again.
        group.ReleaseInstance(a);
        Assert.Equal(1, a.GetComponent<PooledThing>().m_EnteredPool);

        // The released instance is handed out again before any new one is made.
        Assert.Same(a, group.GetInstance("thing", parent));
    }

    [Fact]
    public void BehaviourLoadsACappedPoolOfAnRDataPrefabThatGivesNothingWhenEmpty()
    {
        EngineLoop.Reset();
        Resources.Register("Pools/Thing", MakePrefab());
        RDataDictionary.AddValue("pool-thing", new RDataValue("Pools", "Thing", typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources));
        RData thing = new RData("pool-thing");
        PoolGroupBehavior behaviour = new GameObject("Pools").AddComponent<PoolGroupBehavior>();
        behaviour.m_PoolGroupName = "Things";
        // The pool type is chosen by its string name; Capped Pool with a start quantity of 1 holds
        // exactly one instance.
        behaviour.m_PoolInfos = new List<PoolGroupBehavior.PoolInfo>
        {
            new PoolGroupBehavior.PoolInfo { PoolType = "Capped Pool", Prefab = thing, StartQuantity = 1 },
        };
        bool loaded = false;
        behaviour.OnPoolGroupLoadedEvent += b => loaded = true;
        // The behaviour loads its group by itself once added, and raises OnPoolGroupLoadedEvent
        // when done.
        EngineLoop.Run(10, () => loaded);
        Assert.True(behaviour.IsLoaded);

        GameObject only = behaviour.GetInstance(thing);
        Assert.NotNull(only);
        // The capped pool is now empty, so a second request gives null.
        Assert.Null(behaviour.GetInstance(thing));

        behaviour.ReleaseInstance(thing, only);
        Assert.Same(only, behaviour.GetInstance(thing));
    }

    [Fact]
    public void CyclingPoolTakesBackTheOldestInstanceInUse()
    {
        EngineLoop.Reset();
        PoolGroup group = LoadedGroup(MakePrefab(), 2, EPoolType.CyclingPool.PoolOption);

        GameObject first = group.GetInstance("thing");
        GameObject second = group.GetInstance("thing");

        // With both instances in use, a third request takes back first, the oldest: it sends
        // OnEnterPool and hands it out active. Later requests alternate second, first.
        Assert.Same(first, group.GetInstance("thing"));
        Assert.Equal(1, first.GetComponent<PooledThing>().m_EnteredPool);
        Assert.True(first.activeSelf);
        Assert.Same(second, group.GetInstance("thing"));
        Assert.Same(first, group.GetInstance("thing"));
    }

    [Fact]
    public void LoadCreatesTheStartQuantityAFewPerFrame()
    {
        EngineLoop.Reset();
        PoolGroup group = PoolManager.Instance.GetPoolGroup("Things");
        // Five instances are built over frames: the group is not loaded after one step but is
        // after the second.
        group.AddPool(MakePrefab(), "thing", 5, new CappedPoolOption(typeof(CappedPool), true, 2, null));
        bool called = false;
        group.Load(g => called = true);

        Assert.False(group.IsLoaded);
        EngineLoop.Step();
        Assert.False(group.IsLoaded);
        EngineLoop.Step();
        Assert.True(group.IsLoaded);
        // The load callback can arrive after IsLoaded has turned true, so up to 3 more frames are
        // allowed for it.
        EngineLoop.Run(3, () => called);
        Assert.True(called);
        for (int i = 0; i < 5; i++) Assert.NotNull(group.GetInstance("thing"));
        // The capped pool holds exactly its start quantity of 5, so the sixth request gets null.
        Assert.Null(group.GetInstance("thing"));
    }

    [Fact]
    public void AddingAnIdTwiceNeedsTheSameOptions()
    {
        EngineLoop.Reset();
        PoolGroup group = PoolManager.Instance.GetPoolGroup("Things");
        GameObject prefab = MakePrefab();
        Assert.NotNull(group.AddPool(prefab, "thing", 1, EPoolType.BasicPool.PoolOption));

        // A second AddPool for the same id returns null with DefaultPool's option, and throws
        // ArgumentException with the disabled-basic or capped option.
        Assert.Null(group.AddPool(prefab, "thing", 1, EPoolType.DefaultPool.PoolOption));
        Assert.Throws<ArgumentException>(() => group.AddPool(prefab, "thing", 1, EPoolType.BasicPoolDisabled.PoolOption));
        Assert.Throws<ArgumentException>(() => group.AddPool(prefab, "thing", 1, EPoolType.CappedPool.PoolOption));
    }
}
