using System.Collections.Generic;
using BelmeZa;
using DorreZo;
using UnityEngine;
using Xunit;

/// <summary>The movie-clip samples (005) driving clips through the movie-clip stand-in, frame by frame.</summary>
public class MovieClipTests
{
    /// <summary>One skeleton "hero" with one skin and one 90 ms animation "walk".</summary>
    private static MovieClipAsset HeroAsset()
    {
        var armature = new ArmatureData
        {
            bones = new[] { new BoneData() },
            skins = new[] { new SkinData() },
            anims = new[] { new AnimData { totalTimeMilSec = 90 } },
            boneLookup = new Dictionary<string, byte> { { "root", 0 } },
            skinLookup = new Dictionary<string, byte> { { "default", 0 } },
            animLookup = new Dictionary<string, byte> { { "walk", 0 } }
        };
        var asset = ScriptableObject.CreateInstance<MovieClipAsset>();
        asset.library = new MovieClipLibrary();
        asset.library.skeletons.lookup["hero"] = 0;
        asset.library.skeletons.armatures = new[] { armature };
        return asset;
    }

    [Fact]
    public void ArmyClipCompletesAfterItsTimeAndIsRestartedByTheArmy()
    {
        EngineLoop.Reset();
        MovieClipArmy army = new GameObject("Army").AddComponent<MovieClipArmy>();
        army.asset = HeroAsset();
        army.count = 1;

        EngineLoop.Step();                       // the army's Start spawns and inits one clip
        RuntimeMovieClip mc = Object.FindObjectOfType<RuntimeMovieClip>();
        mc.timeScale = 1f;                       // Start gave it a random speed
        int completed = 0;
        mc.Completed += _ => completed++;

        EngineLoop.Step();                       // created on its first frame
        Assert.True(mc.isCreated);
        Assert.True(mc.isPlaying);

        EngineLoop.Run(2);                       // ~67 of 90 ms
        Assert.Equal(0, completed);
        Assert.InRange(mc.currentTimeMilSec, 60, 70);

        EngineLoop.Step();                       // time runs out: Completed, and the army plays the next animation
        Assert.Equal(1, completed);
        Assert.True(mc.isPlaying);
        Assert.False(mc.isCompleted);
        Assert.Equal(0, mc.currentTimeMilSec);
    }
}
