/*
 * Sprite bubble that rises into view, stays for a while, then drifts further up while fading out;
 * a tap in the meantime opens the quality popup. PlayAnimation subscribes to the click detector
 * and starts FadeIn. FadeIn eases position, scale and colour on the convention time context, waits
 * the display time, then runs FadeOut. FadeOut calls EndAnimation, which resets the sprite and
 * unsubscribes. Disabling the object stops the coroutines and ends the animation early.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class SpriteBubble : AbstractBubble
{
    private static readonly Color Opaque = new Color(1f, 1f, 1f, 1f);
    private static readonly Color Transparent = new Color(1f, 1f, 1f, 0f);
    /// <summary>
    /// Once a fade is closer than this to its target, the sprite snaps to the target.
    /// </summary>
    private const float MinSensibility = 0.02f;

    public SpriteRenderer m_Sprite;
    public float m_DisplayDuration = 1.0f;
    public Vector3 m_FadeInOffset = Vector3.up;
    public Vector3 m_FadeOutOffset = Vector3.up;
    public float m_FadeInSpeed = 1.0f;
    public float m_FadeOutSpeed = 1.0f;
    public allalor.conman.input.ClickDetector m_ClickDetector;

    private Vector3 mOrigin;
    private Vector3 mFadeInTarget;
    private Vector3 mFadeOutTarget;
    private float mFadeOutReverseSpeed;
    private SuspendForSeconds mDisplayTime;
    private TimeContext mTimeContext;
    private int mIterationCount;

    private void Start()
    {
        mOrigin = m_Sprite.transform.localPosition;
        mFadeInTarget = mOrigin + m_FadeInOffset;
        mFadeOutTarget = mFadeInTarget + m_FadeOutOffset;
        // Stored as a reciprocal, so a larger m_FadeOutSpeed makes the fade-out slower.
        mFadeOutReverseSpeed = 1 / m_FadeOutSpeed;
        mDisplayTime = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, m_DisplayDuration);
        mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
        m_Sprite.transform.localScale = Vector3.zero;
        m_Sprite.color = Transparent;
    }

    private void OnDestroy()
    {
        m_ClickDetector.OnTouchUpDetection -= OnTouchUp;
    }

    private void OnDisable()
    {
        // Jumps to the faded-out state, stops the fades, and resets the fade-out ramp so the next
        // play starts slowly.
        m_Sprite.transform.localPosition = mFadeOutTarget;
        m_Sprite.color = Transparent;
        StopAllCoroutines();
        mIterationCount = 0;
        EndAnimation();
    }

    public override void PlayAnimation()
    {
        base.PlayAnimation();

        m_ClickDetector.OnTouchUpDetection += OnTouchUp;
        StartCoroutine(FadeIn());
    }

    protected override void EndAnimation()
    {
        base.EndAnimation();

        m_Sprite.transform.localPosition = mOrigin;
        m_Sprite.transform.localScale = Vector3.zero;
        m_Sprite.color = Transparent;
        m_ClickDetector.OnTouchUpDetection -= OnTouchUp;
    }

    private IEnumerator FadeIn()
    {
        while ((mFadeInTarget - m_Sprite.transform.localPosition).magnitude > MinSensibility)
        {
            // Lerping from the current value closes a fixed share of the remaining gap each frame,
            // so the motion eases out. Scale uses twice the rate. Example: speed 1 with 0.02 s
            // frames closes 2% of the distance per frame.
            m_Sprite.transform.localPosition = Vector3.Lerp(m_Sprite.transform.localPosition, mFadeInTarget, m_FadeInSpeed * mTimeContext.DeltaTime);
            m_Sprite.transform.localScale = Vector3.Lerp(m_Sprite.transform.localScale, Vector3.one, 2 * m_FadeInSpeed * mTimeContext.DeltaTime);
            m_Sprite.color = Color.Lerp(m_Sprite.color, Opaque, m_FadeInSpeed * mTimeContext.DeltaTime);
            yield return null;
        }

        m_Sprite.transform.localPosition = mFadeInTarget;
        m_Sprite.transform.localScale = Vector3.one;
        m_Sprite.color = Opaque;

        yield return mDisplayTime;
        yield return FadeOut();
    }

    private IEnumerator FadeOut()
    {
        while ((mFadeOutTarget - m_Sprite.transform.localPosition).magnitude > MinSensibility)
        {
            // The lerp factor grows each frame, so the fade-out speeds up. Example: speed 1 with
            // 0.02 s frames gives factors 0.02, 0.04, 0.06. Lerp clamps the factor at 1, so the
            // sprite always arrives.
            mIterationCount++;
            m_Sprite.transform.localPosition = Vector3.Lerp(m_Sprite.transform.localPosition, mFadeOutTarget, mIterationCount * mFadeOutReverseSpeed * mTimeContext.DeltaTime);
            m_Sprite.color = Color.Lerp(m_Sprite.color, Transparent, mIterationCount * mFadeOutReverseSpeed * mTimeContext.DeltaTime);
            yield return null;
        }

        m_Sprite.transform.localPosition = mFadeOutTarget;
        m_Sprite.color = Transparent;
        mIterationCount = 0;
        
        EndAnimation();
    }

    //actions are not triggered if touches begin and end on different UI elements
    //we wont have more than one type of bubble on the boothes at once for the moment
    public void OnTouchUp(allalor.conman.input.TouchInfo aTouchInfo)
    {
        // Opens the quality popup for any tap that completes while the bubble is subscribed.
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.QualityPopup);
    }
}
