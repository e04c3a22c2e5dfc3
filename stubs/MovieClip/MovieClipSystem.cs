// Stand-in for the movie-clip runtime: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    [Flags]
    public enum SkeletonFlags { None = 0, Created = 1, Playing = 2, Completed = 4, FlipY = 8 }

    [Flags]
    public enum BoneFlags { None = 0, Customized = 0x100, FeatureHidden = 0x200, NoDisplay = 0x400 }

    public enum MovieClipBlendMode { Normal, Add, Multiply, Screen }

    public struct Bone
    {
        public byte parentId;
        public Transform2D globalTransformBone;
    }

    /// <summary>One display of a slot: an atlas region, or a nested clip when regionId is ushort.MaxValue.</summary>
    public struct Visual
    {
        public ushort regionId;
        public int skeletonId;
        public MovieClipAtlas atlas;
    }

    public struct ColorTransform
    {
        public Vector4 multiplier;
        public Vector4 offset;
    }

    public struct Slot
    {
        /// <summary>Index in <see cref="visuals"/>, or -1 when the slot shows nothing.</summary>
        public int currentDisplay;
        public Visual[] visuals;
        public Matrix3x2 globalTransformMatrix;
        public MovieClipBlendMode blendMode;
        public int numVertices;
        public Vector2 pivot;
        public float width;
        public float height;
        public ColorTransform color;
    }

    public struct Timeline
    {
        public int totalTimeMilSec;
        public int currentTimeMilSec;
        public int currentFrameIndex;
        public float scale;
        public float offset;
    }

    public struct SkeletonState
    {
        public int totalTimeMilSec;
        public int currentPlayTimes;
        public float progress;
        public int previousTimeMilSec;
        public int currentTimeMilSec;
        public int nextEvent;
    }

    /// <summary>Holds the bones, slots and timelines of every live skeleton, by skeleton id.</summary>
    public class MovieClipSystem : SmartSingleton<MovieClipSystem>
    {
        class Entry
        {
            public MovieClipSkeleton clip;
            public Bone[] bones;
            public Slot[] slots;
            public BoneFlags[] flags;
            public Timeline[] timelines;
        }

        readonly List<Entry> m_Entries = new List<Entry>();
        readonly List<MovieClipLibrary> m_Libraries = new List<MovieClipLibrary>();
        readonly List<string> m_Shaders = new List<string>();

        /// <summary>Id of a shader set for clips (0 is the default one); the same name gives the same id.</summary>
        public ushort InitShaders(string shaderName, bool premultipliedAlpha = false)
        {
            // premultipliedAlpha only matters for materials, which the stand-in does not make.
            int index = m_Shaders.IndexOf(shaderName);
            if (index < 0)
            {
                m_Shaders.Add(shaderName);
                index = m_Shaders.Count - 1;
            }
            return (ushort)(index + 1);
        }

        public MovieClipSkeleton GetMovieClip(int skeletonId) { return m_Entries[skeletonId].clip; }
        public Bone[] GetBones(int skeletonId) { return m_Entries[skeletonId].bones; }
        public Slot[] GetSlots(int skeletonId) { return m_Entries[skeletonId].slots; }
        public BoneFlags[] GetBoneFlags(int skeletonId) { return m_Entries[skeletonId].flags; }

        public Timeline[] GetTimelines(int skeletonId)
        {
            Entry e = m_Entries[skeletonId];
            for (int i = 0; i < e.timelines.Length; i++)
            {
                e.timelines[i].totalTimeMilSec = e.clip.totalTimeMilSec;
                e.timelines[i].currentTimeMilSec = e.clip.currentTimeMilSec;
                e.timelines[i].currentFrameIndex = e.clip.currentFrame;
                e.timelines[i].scale = 1f;
            }
            return e.timelines;
        }

        public SkeletonState GetState(int skeletonId)
        {
            MovieClipSkeleton mc = m_Entries[skeletonId].clip;
            return new SkeletonState
            {
                totalTimeMilSec = mc.totalTimeMilSec,
                currentPlayTimes = mc.playTimes,
                progress = mc.progress,
                previousTimeMilSec = mc.previousTimeMilSec,
                currentTimeMilSec = mc.currentTimeMilSec,
                nextEvent = mc.nextEvent
            };
        }

        public SkeletonFlags GetFlags(int skeletonId)
        {
            MovieClipSkeleton mc = m_Entries[skeletonId].clip;
            SkeletonFlags flags = SkeletonFlags.None;
            if (mc.isCreated) flags |= SkeletonFlags.Created;
            if (mc.isPlaying) flags |= SkeletonFlags.Playing;
            if (mc.isCompleted) flags |= SkeletonFlags.Completed;
            if (mc.flipY) flags |= SkeletonFlags.FlipY;
            return flags;
        }

        internal int GetLibraryId(MovieClipLibrary library)
        {
            int id = m_Libraries.IndexOf(library);
            if (id >= 0) return id;
            m_Libraries.Add(library);
            return m_Libraries.Count - 1;
        }

        internal int Register(MovieClipSkeleton clip)
        {
            var entry = new Entry { clip = clip };
            int id = m_Entries.IndexOf(null);
            if (id < 0)
            {
                m_Entries.Add(entry);
                return m_Entries.Count - 1;
            }
            m_Entries[id] = entry;
            return id;
        }

        internal void Release(int skeletonId) { m_Entries[skeletonId] = null; }

        /// <summary>Lays out the bones and slots of the clip's armature and skin in the rest pose.</summary>
        internal void Build(int skeletonId)
        {
            Entry e = m_Entries[skeletonId];
            MovieClipLibrary library = e.clip.library;
            ArmatureData armature = library.skeletons.armatures[e.clip.skeletonDataId];
            SkinData skin = e.clip.skinDataId < armature.skins.Length ? armature.skins[e.clip.skinDataId] : null;
            int n = armature.bones.Length;
            e.bones = new Bone[n];
            e.slots = new Slot[n];
            e.flags = new BoneFlags[n];
            e.timelines = new Timeline[n];

            for (int i = 0; i < n; i++)
            {
                BoneData data = armature.bones[i];
                Matrix3x2 local;
                data.transform.ToMatrix(out local);
                Matrix3x2 global = data.parentId == byte.MaxValue
                    ? local
                    : Matrix3x2.Multiply(ref e.slots[data.parentId].globalTransformMatrix, ref local);
                e.bones[i].parentId = data.parentId;
                global.ToTransform(out e.bones[i].globalTransformBone);

                ushort[] regions = skin != null && i < skin.displays.Length ? skin.displays[i] : null;
                var visuals = new Visual[regions == null ? 0 : regions.Length];
                for (int v = 0; v < visuals.Length; v++)
                    visuals[v] = new Visual { regionId = regions[v], skeletonId = -1, atlas = library.atlas };
                e.slots[i] = new Slot
                {
                    visuals = visuals,
                    globalTransformMatrix = global,
                    color = new ColorTransform { multiplier = new Vector4(1f, 1f, 1f, 1f) }
                };
                SetRegionSize(ref e.slots[i]);
            }
            ApplyFeatures(skeletonId);
        }

        /// <summary>Hides the bones whose feature is not in the clip's mask (a mask of 0 shows every feature).</summary>
        internal void ApplyFeatures(int skeletonId)
        {
            Entry e = m_Entries[skeletonId];
            ArmatureData armature = e.clip.library.skeletons.armatures[e.clip.skeletonDataId];
            int mask = e.clip.featureDataMask;
            for (int i = 0; i < e.slots.Length; i++)
            {
                int feature = armature.bones[i].featureId;
                bool hidden = mask != 0 && feature >= 0 && (mask & (1 << feature)) == 0;
                bool empty = e.slots[i].visuals.Length == 0;
                e.flags[i] = (e.flags[i] & BoneFlags.Customized)
                    | (hidden ? BoneFlags.FeatureHidden : 0)
                    | (empty ? BoneFlags.NoDisplay : 0);
                e.slots[i].currentDisplay = hidden || empty ? -1 : 0;
                e.slots[i].numVertices = e.slots[i].currentDisplay == -1 ? 0 : 4;
            }
        }

        /// <summary>Swaps a region of one bone's slot for another, from the given atlas.</summary>
        internal void Customize(int skeletonId, int boneId, ushort srcRegion, ushort dstRegion, MovieClipAtlas atlas)
        {
            Entry e = m_Entries[skeletonId];
            Visual[] visuals = e.slots[boneId].visuals;
            for (int v = 0; v < visuals.Length; v++)
            {
                if (visuals[v].regionId != srcRegion) continue;
                visuals[v].regionId = dstRegion;
                visuals[v].atlas = atlas;
                e.flags[boneId] |= BoneFlags.Customized;
            }
            SetRegionSize(ref e.slots[boneId]);
        }

        static void SetRegionSize(ref Slot slot)
        {
            if (slot.visuals.Length == 0) return;
            Visual v = slot.visuals[0];
            Vector2 size = v.atlas != null && v.regionId < v.atlas.sizes.Length ? v.atlas.sizes[v.regionId] : Vector2.zero;
            slot.width = size.x;
            slot.height = size.y;
            slot.pivot = new Vector2(size.x / 2f, size.y / 2f);
        }
    }
}
