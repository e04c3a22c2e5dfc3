// Stand-in for the movie-clip runtime: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// A clip on a game object: one skeleton of a library playing one animation. Keeps the playback state
    /// (animation, time, pass count, playing/stopped, loop, speed) and advances it each engine frame,
    /// raising LoopCompleted after each pass and Completed after the last one.
    /// </summary>
    public class MovieClipSkeleton : MonoBehaviour
    {
        public delegate void EventHandler(MovieClipSkeleton sender);
        public delegate void FrameEventHandler(MovieClipSkeleton sender, string eventName);

        public event EventHandler Created;
        public event EventHandler Started;
        public event EventHandler Completed;
        public event EventHandler LoopCompleted;
        public event FrameEventHandler FrameEvent;

        public MovieClipLibrary library { get; private set; }
        public int libraryId { get; private set; } = -1;
        /// <summary>Id of this clip's skeleton in <see cref="MovieClipSystem"/>, or -1 before Init.</summary>
        public int skeletonId { get; private set; } = -1;
        public byte skeletonDataId { get; private set; }
        public byte skinDataId { get; private set; }
        /// <summary>The current animation, or byte.MaxValue for none.</summary>
        public byte animDataId { get; private set; } = byte.MaxValue;
        public int featureDataMask { get; private set; }
        public string skeletonName { get; private set; }
        public bool isCreated { get; private set; }

        public bool flipY { get; set; }
        public bool updateWhenOffscreen { get; set; } = true;
        public bool meshUpdateBounds { get; set; } = true;
        public ushort shaderId { get; set; }

        float m_TimeScale = 1f;
        float m_LockedTimeScale;
        float m_Time;
        float m_PreviousTime;
        bool m_Playing;
        bool m_Completed;
        bool m_Loop;
        int m_TotalPlayTimes;
        int m_PlayTimes;
        int m_NextEvent;
        // Bumped by every jump, so advancing stops when an event handler starts something else.
        int m_Generation;
        // Set by Init: removes the clip when its last pass ends and no handler played something else.
        internal bool autoDestroy;

        /// <summary>Speed factor; while a duration forces the speed, setting it only changes the value restored later.</summary>
        public float timeScale
        {
            get { return isTimeScaleLocked ? m_LockedTimeScale : m_TimeScale; }
            set { m_TimeScale = value; }
        }
        public float originalTimeScale { get { return m_TimeScale; } }
        public bool isTimeScaleLocked { get; private set; }

        public int currentTimeMilSec { get { return (int)m_Time; } }
        public int totalTimeMilSec { get { return anim == null ? 0 : anim.totalTimeMilSec; } }
        /// <summary>Passes finished in the current animation.</summary>
        public int playTimes { get { return m_PlayTimes; } }
        /// <summary>Passes to play; 0 or less repeats endlessly.</summary>
        public int totalPlayTimes { get { return m_TotalPlayTimes; } }
        public float progress { get { return totalTimeMilSec == 0 ? (m_Completed ? 1f : 0f) : m_Time / totalTimeMilSec; } }
        public bool isPlaying { get { return m_Playing; } }
        public bool isCompleted { get { return m_Completed; } }
        public int currentFrame
        {
            get
            {
                if (anim == null) return 0;
                int last = Math.Max(0, (int)Math.Ceiling(anim.totalTimeMilSec * anim.frameRate / 1000f) - 1);
                return Math.Min(last, (int)(m_Time * anim.frameRate / 1000f));
            }
        }
        internal int previousTimeMilSec { get { return (int)m_PreviousTime; } }
        internal int nextEvent { get { return m_NextEvent; } }

        ArmatureData armature { get { return library == null ? null : library.skeletons.armatures[skeletonDataId]; } }
        AnimData anim { get { return armature == null || animDataId >= armature.anims.Length ? null : armature.anims[animDataId]; } }

        internal void Setup(MovieClipLibrary aLibrary, byte aSkeletonDataId, byte aSkinDataId, int aFeatureDataMask)
        {
            MovieClipSystem system = MovieClipSystem.instance;
            library = aLibrary;
            libraryId = system.GetLibraryId(aLibrary);
            featureDataMask = aFeatureDataMask;
            if (skeletonId < 0) skeletonId = system.Register(this);
            SetSkeleton(aSkeletonDataId, aSkinDataId);
        }

        void SetSkeleton(byte aSkeletonDataId, byte aSkinDataId)
        {
            skeletonDataId = aSkeletonDataId;
            skinDataId = aSkinDataId;
            skeletonName = library.skeletons.lookup.FirstOrDefault(p => p.Value == aSkeletonDataId).Key;
            animDataId = byte.MaxValue;
            m_Playing = m_Completed = false;
            m_Time = m_PreviousTime = 0f;
            m_Generation++;
            MovieClipSystem.instance.Build(skeletonId);
        }

        public void SetSkeletonDataId(byte aSkeletonDataId) { SetSkeleton(aSkeletonDataId, 0); }

        public void GotoAndPlay(string animName) { GotoAndPlay(armature.animLookup[animName]); }
        public void GotoAndPlay(byte animDataId) { GotoAndPlay(animDataId, -1f, -1f, armature.anims[animDataId].playTimes, true); }

        public void GotoAndPlay(string animName, float fadeInTime, float duration = -1f, int playTimes = -1, bool loop = true)
        {
            GotoAndPlay(armature.animLookup[animName], fadeInTime, duration, playTimes, loop);
        }

        /// <summary>
        /// Plays an animation from its start: playTimes passes (0: endlessly; less than 0: the animation's own
        /// count), or a single one when loop is false. A positive duration (seconds) sets the speed so one pass
        /// lasts that long and locks it.
        /// </summary>
        public void GotoAndPlay(byte animDataId, float fadeInTime, float duration = -1f, int playTimes = -1, bool loop = true)
        {
            // fadeInTime blends from the previous pose, which only a renderer shows.
            Jump(animDataId, 0f, loop);
            m_TotalPlayTimes = !loop ? 1 : playTimes < 0 ? anim.playTimes : playTimes;
            isTimeScaleLocked = duration > 0f && anim.totalTimeMilSec > 0;
            if (isTimeScaleLocked) m_LockedTimeScale = anim.totalTimeMilSec / (duration * 1000f);
            m_Playing = true;
            if (isCreated) Started?.Invoke(this);
        }

        /// <summary>Shows one frame of an animation and stops there.</summary>
        public void GotoAndStop(string animName, int frame) { GotoAndStop(armature.animLookup[animName], frame, 0f, -1f, -1f, false); }

        /// <summary>Stops at the given frame plus a fraction (0..1) of the animation.</summary>
        public void GotoAndStop(byte animDataId, int frame, float progress, float fadeInTime, float duration, bool loop)
        {
            AnimData data = armature.anims[animDataId];
            float time = progress * data.totalTimeMilSec + frame * 1000f / data.frameRate;
            Jump(animDataId, Math.Min(Math.Max(time, 0f), data.totalTimeMilSec), loop);
            m_Playing = false;
        }

        void Jump(byte aAnimDataId, float time, bool loop)
        {
            if (aAnimDataId >= armature.anims.Length) throw new ArgumentOutOfRangeException(nameof(aAnimDataId), "No animation " + aAnimDataId + " in " + skeletonName);
            animDataId = aAnimDataId;
            m_Time = m_PreviousTime = time;
            m_Loop = loop;
            m_TotalPlayTimes = loop ? 0 : 1;
            m_PlayTimes = 0;
            m_Completed = false;
            m_NextEvent = anim.events.Count(e => e.timeMilSec < time);
            m_Generation++;
        }

        /// <summary>Resumes (endlessly after a looping GotoAndStop); a completed animation starts over.</summary>
        public void Play()
        {
            if (anim == null) return;
            if (m_Completed)
            {
                int total = m_TotalPlayTimes;
                Jump(animDataId, 0f, m_Loop);
                m_TotalPlayTimes = total;
            }
            m_Playing = true;
            if (isCreated) Started?.Invoke(this);
        }

        public void Stop() { m_Playing = false; }

        public void NextAnim() { GotoAndPlay((byte)((animDataId + 1) % armature.anims.Length)); }
        public void PrevAnim() { GotoAndPlay((byte)((animDataId + armature.anims.Length - 1) % armature.anims.Length)); }

        public void ResetTimeScale() { isTimeScaleLocked = false; }

        public void SetFeatures(params string[] featureNames)
        {
            int mask = 0;
            foreach (string name in featureNames) mask |= 1 << armature.featLookup[name];
            SetFeaturesMask(mask);
        }

        public void SetFeaturesMask(int mask)
        {
            featureDataMask = mask;
            MovieClipSystem.instance.ApplyFeatures(skeletonId);
        }

        public int GetBoneId(string boneName) { return armature.boneLookup[boneName]; }

        public void Customize(int boneId, ushort srcRegion, ushort dstRegion, MovieClipAtlas atlas)
        {
            MovieClipSystem.instance.Customize(skeletonId, boneId, srcRegion, dstRegion, atlas);
        }

        /// <summary>Clips on child objects whose skeleton has this name.</summary>
        public MovieClipSkeleton[] FindChildSkeletons(string name)
        {
            return GetComponentsInChildren<MovieClipSkeleton>(true).Where(s => s != this && s.skeletonName == name).ToArray();
        }

        public bool TryFindChildSkeleton(string name, out MovieClipSkeleton child)
        {
            child = FindChildSkeletons(name).FirstOrDefault();
            return child != null;
        }

        public MovieClipSkeleton FindChildSkeleton(string name)
        {
            MovieClipSkeleton child;
            if (!TryFindChildSkeleton(name, out child)) throw new KeyNotFoundException("No child skeleton " + name + " under " + this.name);
            return child;
        }

        /// <summary>Finishes creation on the first frame after Init, then advances by the frame's time.</summary>
        void Update()
        {
            if (library == null) return;
            if (!isCreated)
            {
                isCreated = true;
                OnCreated();
                return;
            }
            Advance(Time.deltaTime * 1000f * timeScale);
        }

        protected virtual void OnCreated()
        {
            Created?.Invoke(this);
            if (m_Playing) Started?.Invoke(this);
        }

        void Advance(float deltaMilSec)
        {
            AnimData data = anim;
            if (!m_Playing || data == null || deltaMilSec <= 0f) return;
            int generation = m_Generation;
            m_PreviousTime = m_Time;
            m_Time += deltaMilSec;
            while (true)
            {
                float end = Math.Min(m_Time, data.totalTimeMilSec);
                while (m_NextEvent < data.events.Length && data.events[m_NextEvent].timeMilSec <= end)
                {
                    FrameEvent?.Invoke(this, data.events[m_NextEvent++].name);
                    if (generation != m_Generation) return;
                }
                if (m_Time < data.totalTimeMilSec) return;

                m_PlayTimes++;
                if (m_TotalPlayTimes <= 0 || m_PlayTimes < m_TotalPlayTimes)
                {
                    m_Time = data.totalTimeMilSec == 0 ? 0f : m_Time - data.totalTimeMilSec;
                    m_NextEvent = 0;
                    LoopCompleted?.Invoke(this);
                    if (generation != m_Generation || data.totalTimeMilSec == 0) return;
                    continue;
                }

                m_Time = data.totalTimeMilSec;
                m_Playing = false;
                m_Completed = true;
                Completed?.Invoke(this);
                if (generation == m_Generation && autoDestroy) Destroy(this);
                return;
            }
        }

        protected virtual void OnDestroy()
        {
            if (skeletonId >= 0) MovieClipSystem.instance.Release(skeletonId);
            skeletonId = -1;
        }
    }
}

/// <summary>A clip component placed on an object (the base of the clips made at run time).</summary>
public class MovieClip : BelmeZa.MovieClipSkeleton
{
}

namespace BelmeZa
{
    /// <summary>A clip made in code: added with AddComponent, then given its library with Init.</summary>
    public class RuntimeMovieClip : MovieClip, ISerializationCallbackReceiver
    {
        readonly List<Action<RuntimeMovieClip>> m_WaitingForCreation = new List<Action<RuntimeMovieClip>>();

        // The library, skeleton, skin and animation given to Init: a copy of a prefab's clip (Instantiate) is set
        // up with them again, as the engine restores a clip saved in a prefab.
        [SerializeField] MovieClipLibrary m_InitLibrary;
        [SerializeField] byte m_InitSkeleton, m_InitSkin, m_InitAnim;
        [SerializeField] bool m_InitLooping, m_InitAutoPlay;
        [SerializeField] short m_InitPlayTimes;

        /// <summary>
        /// Sets the clip up on a skeleton and skin of the library; with an animation (not byte.MaxValue) and
        /// autoPlay it plays it, once unless looping, else playTimes passes. The clip is created (Created) on its
        /// next frame.
        /// </summary>
        public void Init(MovieClipLibrary library, byte skeletonDataId, byte skinDataId = 0, byte animDataId = byte.MaxValue,
                         int featureDataMask = 0, bool death = false, bool lookingRight = true, bool looping = false,
                         float timeScale = float.NaN, short playTimes = -1, bool autoPlay = true, ushort shaderId = 0,
                         bool buildMesh = true, bool buildChildren = true, bool autoDestroy = false)
        {
            // death, buildMesh and buildChildren only change what a renderer draws.
            m_InitLibrary = library; m_InitSkeleton = skeletonDataId; m_InitSkin = skinDataId; m_InitAnim = animDataId;
            m_InitLooping = looping; m_InitAutoPlay = autoPlay; m_InitPlayTimes = playTimes;
            Setup(library, skeletonDataId, skinDataId, featureDataMask);
            flipY = !lookingRight;
            if (!float.IsNaN(timeScale)) this.timeScale = timeScale;
            this.shaderId = shaderId;
            this.autoDestroy = autoDestroy;
            if (animDataId == byte.MaxValue) return;
            if (autoPlay) GotoAndPlay(animDataId, 0f, -1f, playTimes, looping);
            else GotoAndStop(animDataId, 0, 0f, 0f, -1f, looping);
        }

        public void OnBeforeSerialize() { }

        public void OnAfterDeserialize()
        {
            if (m_InitLibrary != null && library == null)
                Init(m_InitLibrary, m_InitSkeleton, m_InitSkin, m_InitAnim, looping: m_InitLooping, playTimes: m_InitPlayTimes, autoPlay: m_InitAutoPlay);
        }

        /// <summary>Calls back once the clip is created: now if it already is.</summary>
        public void WaitForCreation(Action<RuntimeMovieClip> callback)
        {
            if (isCreated) callback(this);
            else m_WaitingForCreation.Add(callback);
        }

        protected override void OnCreated()
        {
            base.OnCreated();
            foreach (Action<RuntimeMovieClip> callback in m_WaitingForCreation.ToArray()) callback(this);
            m_WaitingForCreation.Clear();
        }

        /// <summary>Stops and removes the clip.</summary>
        public void Destroy()
        {
            Stop();
            Destroy(this);
        }
    }
}
