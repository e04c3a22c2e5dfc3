/*
 * Tests that a quality tier finds its engine preset by exact name, and that QualityManager applies
 * the chosen tier, tells static OnQualityChange listeners, and moves a material's shader LOD
 * through the ShaderQuality component.
 */
using System;
using BelmeZa;
using UnityEngine;
using Xunit;
using QualitySettings = BelmeZa.QualitySettings;

/// <summary>Quality tiers (017): a tier names an engine preset; the manager applies the chosen tier and its listeners (ShaderQuality) follow.</summary>
public class QualityTests
{
    /// <summary>
    /// Builds an in-memory tier asset with only the preset name and shader LOD filled in.
    /// </summary>
    private static QualitySettings Tier(string aPreset, int aShaderLOD)
    {
        QualitySettings tier = ScriptableObject.CreateInstance<QualitySettings>();
        tier.m_UnityQualitySettings = aPreset;
        tier.m_ShaderLOD = aShaderLOD;
        return tier;
    }

    [Fact]
    public void TierFindsTheEnginePresetOfExactlyItsName()
    {
        Assert.Equal(Array.IndexOf(UnityEngine.QualitySettings.names, "High"), Tier("High", 0).GetUnityQualitySettings());
        // "high" does not match "High": the lookup is case-sensitive and returns -1 when no preset
        // has the name.
        Assert.Equal(-1, Tier("high", 0).GetUnityQualitySettings());
    }

    [Fact]
    public void ManagerAppliesTheChosenTierTellsListenersAndRefusesAMissingOne()
    {
        EngineLoop.Reset();
        QualityManager manager = new GameObject("Quality").AddComponent<QualityManager>();
        manager.m_QualitySettings = new[] { Tier("Low", 100), Tier("Ultra", 600) };
        int changes = 0;
        QualitySettings received = null;
        Action<int, QualitySettings> listener = (aQuality, aTier) => { changes++; received = aTier; };
        QualityManager.OnQualityChange += listener;
        GameObject model = new GameObject("Model");
        MeshRenderer renderer = model.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("QualityTests/Model"));
        // ShaderQuality is added by its full type name, looked up in the assembly that defines
        // QualityManager.
        model.AddComponent(typeof(QualityManager).Assembly.GetType("BelmeZa.ShaderQuality"));
        try
        {
            // One frame starts the components, so tier 0 is applied and the shader's maximum LOD
            // becomes 100.
            EngineLoop.Step();
            Assert.Equal(100, renderer.sharedMaterial.shader.maximumLOD);

            manager.CurrentQuality = 1;
            // Index 2 lies past the end of the two-tier array; the assertions expect it to be
            // refused, with no second notification and the quality still at 1.
            manager.CurrentQuality = 2;

            Assert.Equal(1, changes);
            Assert.Same(manager.m_QualitySettings[1], received);
            Assert.Equal(1, QualityManager.Instance.CurrentQuality);
            Assert.Equal(Array.IndexOf(UnityEngine.QualitySettings.names, "Ultra"), UnityEngine.QualitySettings.GetQualityLevel());
            Assert.Equal(600, renderer.sharedMaterial.shader.maximumLOD);
        }
        finally
        {
            // Removed in finally because the event is static and would otherwise keep this
            // listener for later tests.
            QualityManager.OnQualityChange -= listener;
        }
    }
}
