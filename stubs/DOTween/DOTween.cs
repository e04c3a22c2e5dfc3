// Stand-in for the DOTween tween library (DG.Tweening): written from the game's callers, not from DOTween's source.
// The live tweens and the hidden behaviour that plays them, one step per engine frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static DOTweenRunner s_Runner;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>Kills the tweens of that target; with complete they first jump to their end and call OnComplete. Returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
                if (t.m_Active && t.m_Target != null && ReferenceEquals(t.m_Target, targetOrId)) { Kill(t, complete); n++; }
            return n;
        }

        public static int PauseAll() { return SetPaused(true); }
        public static int PlayAll() { return SetPaused(false); }

        private static int SetPaused(bool paused)
        {
            int n = 0;
            foreach (Tween t in s_Tweens)
                if (t.m_Active && t.m_Paused != paused) { t.m_Paused = paused; n++; }
            return n;
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (!t.m_Active) return;
            t.m_Active = false;
            s_Tweens.Remove(t);
            if (complete && !t.m_Completed)
            {
                t.Goto(t.FullDuration);
                t.Complete();
            }
        }

        /// <summary>Starts playing a new tween from the next frame on.</summary>
        internal static void Add(Tween t)
        {
            if (s_Runner == null)
            {
                // No runner, or the engine was reset and took it: the tweens of the old objects went with it.
                s_Tweens.Clear();
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<DOTweenRunner>();
            }
            s_Tweens.Add(t);
        }

        /// <summary>A tween put in a sequence is played by the sequence, no longer on its own.</summary>
        internal static void Adopt(Tween t) { s_Tweens.Remove(t); }

        internal static void Step(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Paused) continue;
                if (t.TargetGone) { Kill(t, false); continue; }
                if (!t.Advance(dt)) continue;
                if (t.m_AutoKill) { t.m_Active = false; s_Tweens.Remove(t); }
                else t.m_Paused = true;
                t.Complete();
            }
        }
    }

    /// <summary>The hidden behaviour that steps every live tween once a frame by the frame's (scaled) time.</summary>
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update() { DOTween.Step(Time.deltaTime); }
    }
}
