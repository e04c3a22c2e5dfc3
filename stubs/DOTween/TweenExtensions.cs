// Stand-in for the DOTween tween library (DG.Tweening): written from the game's callers, not from DOTween's source.
// The settings chained on a new tween, and Kill.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        /// <summary>The tween is removed once complete.</summary>
        public static T SetAutoKill<T>(this T t) where T : Tween { t.m_AutoKill = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween (nothing for a null or dead one); with complete it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) DOTween.Kill(t, complete);
        }
    }
}
