using System;
using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// The crowd (CrowdComponent) on the shipped convention configuration: the attendees flow tier
/// follows the hype.
/// </summary>
public class CrowdTests : IDisposable
{
    private readonly string m_PreviousDataPath = Application.persistentDataPath;
    private readonly string m_PreviousResources = Resources.Folder;
    private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "crowd-" + Guid.NewGuid().ToString("N"));

    public CrowdTests()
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
    public void FlowTierIsTheFirstWhoseHypeLimitTheHypeIsUnderAndTheLastPastThemAll()
    {
        SaveTests.Boot(null, typeof(TimeModule), typeof(ConventionModule));
        ConventionModule convention = MonoSingleton<ConventionModule>.Instance;
        CrowdComponent crowd = new GameObject("Crowd").AddComponent<CrowdComponent>();

        // Shipped tiers: hype limits 50, 150 and 200 (the maximum hype).
        convention.Hype = 49;
        Assert.Equal(50, crowd.CurrentAttendeesFlow.hypeLimit);
        convention.Hype = 50;
        Assert.Equal(150, crowd.CurrentAttendeesFlow.hypeLimit);
        convention.Hype = convention.MaximumHype;
        Assert.Equal(200, crowd.CurrentAttendeesFlow.hypeLimit);
    }
}
