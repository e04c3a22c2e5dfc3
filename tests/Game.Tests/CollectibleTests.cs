/*
 * Runs the collectible module's task, buff and series systems on a fresh module for each test.
 * Templates are fed in directly, and the BoothEarning multiplier of one buff provider shows which
 * bonus is active. The constructor points Application.persistentDataPath at a unique temporary
 * folder, and Dispose unloads tasks, resets the loop, restores the path and deletes the folder.
 * The buff template's 10, 20 and 50 appear in the assertions as 1.1, 1.2 and 1.5, so a multiplier
 * of n reads as 1 + n/100.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BelmeZa;
using com.garrarel.conman.collectible.buff;
using com.garrarel.conman.collectible.task;
using com.garrarel.conman.collectible.type;
using UnityEngine;
using Xunit;
using SeriesTemplate = com.garrarel.conman.collectible.series.CollectibleSeries;

/// <summary>
/// Collectibles (CollectibleModule): a task moving its collectible through the conditions, and the
/// series bonus. Templates are handed to the module's systems directly.
/// </summary>
public class CollectibleTests : IDisposable
{
    private const int BoothEarningBuffId = 3;

    /// <summary>
    /// Saved so that Dispose can restore it after the test redirects the path.
    /// </summary>
    private readonly string m_PreviousDataPath = Application.persistentDataPath;
    /// <summary>
    /// A new GUID for each test instance keeps runs from sharing save files.
    /// </summary>
    private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "collectible-" + Guid.NewGuid().ToString("N"));
    private readonly CollectibleModule m_Module;
    private readonly CollectibleBuffProvider m_Provider;

    public CollectibleTests()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = m_DataPath;
        m_Module = new GameObject("CollectibleModule").AddComponent<CollectibleModule>();
        m_Module.BuffSystem.SetTemplateList(new List<CollectibleBuff>
        {
            new CollectibleBuff { referenceId = BoothEarningBuffId, buffType = (int)ECollectibleBuff.BoothEarning, usedBuffMultiplier = 10, mintBuffMultiplier = 20, signedBuffMultiplier = 50 }
        });
        // The provider is registered against this test object, and its Multiplier reads 1 while no
        // BoothEarning bonus is active.
        m_Provider = m_Module.BuffSystem.AddProvider(this, ECollectibleBuff.BoothEarning);
    }

    public void Dispose()
    {
        m_Module.TaskSystem.Unload();
        EngineLoop.Reset();
        Application.persistentDataPath = m_PreviousDataPath;
        if (Directory.Exists(m_DataPath))
            Directory.Delete(m_DataPath, true);
    }

    [Fact]
    public void CompletedMissionsUnlockTheTaskCollectibleAndItsBonus()
    {
        m_Module.TemplateById[7] = new TaskCollectible { referenceId = 7, enabled = true };
        m_Module.TaskSystem.SetTemplateList(new List<CollectibleTask>
        {
            new CollectibleTask { referenceId = 1, taskType = (int)ECollectibleTask.CompleteMission, collectibleReferenceIdentifier = 7, buffReferenceId = BoothEarningBuffId, usedUnlockTarget = 2, mintUnlockTarget = 3, signedUnlockTarget = 4 }
        });
        List<CollectibleTaskData> saved = new List<CollectibleTaskData>();
        // The list loaded here is the same object the system writes progress into, so saved[0] can
        // be read after the unlock.
        m_Module.TaskSystem.Load(saved);

        // After one of the two missions needed for Used, nothing is unlocked, progress reads 0.5
        // and there is no bonus yet.
        Messenger.Broadcast("MissionCompleted");
        Assert.Null(m_Module.GetUnlockedCollectible(7));
        Assert.Equal(0.5, m_Module.TaskSystem.GetTask(1).Data.NormalizedProgress, 3);
        Assert.Equal(1f, m_Provider.Multiplier);

        // The second mission meets usedUnlockTarget 2. The collectible unlocks at Used, the saved
        // entry records it, the bonus becomes 1.1 and collectibles0.json is written under the
        // redirected path.
        Messenger.Broadcast("MissionCompleted");
        Assert.Equal((int)ECollectibleCondition.Used, m_Module.GetUnlockedCollectible(7).GetHighestCondition());
        Assert.Equal((int)ECollectibleCondition.Used, saved[0].Condition);
        Assert.Equal(1.1f, m_Provider.Multiplier, 3);
        Assert.True(File.Exists(Path.Combine(m_DataPath, "collectibles0.json")));

        // A purchase puts the collectible at Mint; the bonus follows, not adds up.
        m_Module.TaskSystem.CompleteTask(1, (int)ECollectibleCondition.Mint);
        Assert.Equal((int)ECollectibleCondition.Mint, m_Module.GetUnlockedCollectible(7).GetHighestCondition());
        Assert.Equal(1.2f, m_Provider.Multiplier, 3);

        // CompleteTask without a condition finishes the task, which is then gone, and the bonus
        // rises to 1.5.
        m_Module.TaskSystem.CompleteTask(1);
        Assert.Null(m_Module.TaskSystem.GetTask(1));
        Assert.Equal(1.5f, m_Provider.Multiplier, 3);
    }

    [Fact]
    public void ASeriesGivesItsBonusAtTheWorstConditionOnceComplete()
    {
        // Both collectibles belong to series 2 and are also copied into TemplateList.
        m_Module.TemplateById[10] = new SeriesCollectible { referenceId = 10, enabled = true, seriesReferenceId = 2 };
        m_Module.TemplateById[11] = new SeriesCollectible { referenceId = 11, enabled = true, seriesReferenceId = 2 };
        m_Module.TemplateList.AddRange(m_Module.TemplateById.Values);
        m_Module.SeriesSystem.SetTemplateList(new List<SeriesTemplate> { new SeriesTemplate { referenceId = 2, buffReferenceId = BoothEarningBuffId } });

        // With one of the two collected, the series counts 1 but gives no bonus.
        m_Module.Collect(10, (int)ECollectibleCondition.Signed);
        Assert.Equal(1, m_Module.SeriesSystem.GetSeries(2).CurrentCount);
        Assert.Equal(1f, m_Provider.Multiplier);

        // With both in, the series condition is the lower of Signed and Mint, so the bonus is
        // Mint's 1.2.
        m_Module.Collect(11, (int)ECollectibleCondition.Mint);
        Assert.Equal(ECollectibleCondition.Mint, m_Module.SeriesSystem.GetSeries(2).Condition);
        Assert.Equal(1.2f, m_Provider.Multiplier, 3);

        // Once 10 is uncollected the series is incomplete, its Buff is null and the multiplier
        // falls back to 1.
        m_Module.Collect(11, 4);
        m_Module.Uncollect(10);
        Assert.Null(m_Module.SeriesSystem.GetSeries(2).Buff);
        Assert.Equal(1f, m_Provider.Multiplier);
    }
}
