// Stand-in for the DOTween tween library (DG.Tweening): written from the game's callers, not from DOTween's source.
// The tween types: a Tweener animates one value of a target, a Sequence plays tweens one after another or together.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutBounce, OutCirc, InBack }

    public enum RotateMode { WorldAxisAdd }

    /// <summary>Anything that plays over time: it waits its delay, then runs for its duration and calls OnComplete.</summary>
    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Delay;
        internal float m_Duration;
        internal Ease m_Ease;
        internal TweenCallback m_OnComplete;
        internal bool m_AutoKill = true;
        internal bool m_Paused;
        internal bool m_Active = true;
        internal bool m_Completed;
        /// <summary>Time played so far, delay included.</summary>
        internal float m_Position;

        internal float FullDuration { get { return m_Delay + m_Duration; } }

        /// <summary>Plays forward by dt; true once the end is reached.</summary>
        internal bool Advance(float dt) { return Goto(m_Position + dt); }

        /// <summary>Moves the tween to that time (delay included); true once the end is reached.</summary>
        internal bool Goto(float position)
        {
            m_Position = Math.Min(position, FullDuration);
            if (m_Position >= m_Delay) Apply(m_Duration <= 0f ? 1f : (m_Position - m_Delay) / m_Duration);
            return m_Position >= FullDuration;
        }

        /// <summary>Shows the state at that fraction (0..1) of the duration.</summary>
        internal abstract void Apply(float fraction);

        /// <summary>True when what the tween animates was destroyed: the tween then dies quietly.</summary>
        internal abstract bool TargetGone { get; }

        internal void Complete()
        {
            if (m_Completed) return;
            m_Completed = true;
            m_OnComplete?.Invoke();
        }
    }

    /// <summary>Tweens one value from where it is when the tween starts (after its delay) to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly Action m_Begin;
        private readonly Action<float> m_Set;
        private bool m_Begun;

        /// <param name="begin">reads the start value</param>
        /// <param name="set">shows the eased fraction</param>
        internal Tweener(object target, float duration, Action begin, Action<float> set)
        {
            m_Target = target;
            m_Duration = duration;
            m_Ease = Ease.OutQuad; // DOTween's default ease
            m_Begin = begin;
            m_Set = set;
        }

        internal override void Apply(float fraction)
        {
            if (!m_Begun) { m_Begun = true; m_Begin(); }
            m_Set(EaseFunctions.Evaluate(m_Ease, fraction));
        }

        internal override bool TargetGone { get { return m_Target is UnityEngine.Object o && o == null; } }
    }

    /// <summary>Tweens placed on one time line: Append puts a tween after the others, Join starts it with the last appended one.</summary>
    public class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> m_Children = new List<(float, Tween)>();
        private float m_LastStart;

        internal Sequence() { m_Ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            m_LastStart = m_Duration;
            return Insert(m_LastStart, t);
        }

        public Sequence Join(Tween t) { return Insert(m_LastStart, t); }

        private Sequence Insert(float start, Tween t)
        {
            DOTween.Adopt(t);
            m_Children.Add((start, t));
            m_Duration = Math.Max(m_Duration, start + t.FullDuration);
            return this;
        }

        internal override void Apply(float fraction)
        {
            float time = EaseFunctions.Evaluate(m_Ease, fraction) * m_Duration;
            foreach (var (start, tween) in m_Children)
                if (time >= start && !tween.m_Completed && tween.Goto(time - start)) tween.Complete();
        }

        internal override bool TargetGone
        {
            get { foreach (var child in m_Children) if (!child.tween.m_Completed && child.tween.TargetGone) return true; return false; }
        }
    }

    /// <summary>The ease curves: map the played fraction (0..1) to the fraction of the change shown.</summary>
    internal static class EaseFunctions
    {
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.OutBounce: return OutBounce(t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InBack: const float s = 1.70158f; return t * t * ((s + 1f) * t - s);
                default: return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
