// Stand-in for the movie-clip runtime: not its code; written from what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>The asset a clip library is loaded from (RData target).</summary>
    public class MovieClipAsset : ScriptableObject
    {
        public MovieClipLibrary library;
    }

    /// <summary>Skeletons (armatures) and the texture atlas they draw from.</summary>
    public class MovieClipLibrary
    {
        public SkeletonLibrary skeletons = new SkeletonLibrary();
        public MovieClipAtlas atlas = new MovieClipAtlas();
    }

    public class SkeletonLibrary
    {
        /// <summary>Skeleton name → index in <see cref="armatures"/>.</summary>
        public Dictionary<string, byte> lookup = new Dictionary<string, byte>();
        public ArmatureData[] armatures = new ArmatureData[0];
    }

    public class MovieClipAtlas
    {
        /// <summary>Region name → region id.</summary>
        public Dictionary<string, ushort> lookup = new Dictionary<string, ushort>();
        /// <summary>Pixel size of each region, by region id (may be shorter than the ids used).</summary>
        public Vector2[] sizes = new Vector2[0];
    }

    public class ArmatureData
    {
        /// <summary>Bones in parent-first order; bone i owns slot i.</summary>
        public BoneData[] bones = new BoneData[0];
        public SkinData[] skins = new SkinData[0];
        public AnimData[] anims = new AnimData[0];
        public Dictionary<string, byte> boneLookup = new Dictionary<string, byte>();
        public Dictionary<string, byte> skinLookup = new Dictionary<string, byte>();
        public Dictionary<string, byte> animLookup = new Dictionary<string, byte>();
        /// <summary>Feature name → bit position in a feature mask.</summary>
        public Dictionary<string, byte> featLookup = new Dictionary<string, byte>();
    }

    public class BoneData
    {
        public byte parentId = byte.MaxValue;
        public Transform2D transform = new Transform2D { scaleX = 1f, scaleY = 1f };
        /// <summary>Feature bit the bone belongs to, or -1 when it is always shown.</summary>
        public int featureId = -1;
    }

    public class SkinData
    {
        /// <summary>Region ids each bone's slot can display, by bone index (null: nothing).</summary>
        public ushort[][] displays = new ushort[0][];
    }

    public class AnimData
    {
        public int totalTimeMilSec;
        public int frameRate = 24;
        /// <summary>Passes played by a plain GotoAndPlay; 0 repeats endlessly.</summary>
        public int playTimes = 1;
        /// <summary>Frame events, sorted by time.</summary>
        public AnimEvent[] events = new AnimEvent[0];
    }

    public struct AnimEvent
    {
        public int timeMilSec;
        public string name;
    }
}
