using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The default scene-change transition (EScreen.TransitionDefault): the screen fades in over the
/// current one, then fades out once the new scene is ready. Each callback runs once, when its fade ends.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class DefaultTransition : AbstractTransition
{
    public float FadeDuration = 0.3f;

    public override void PlayInAnimation(Action<AbstractTransition> aCompletionCallback)
    {
        StartCoroutine(Fade(0f, 1f, aCompletionCallback));
    }

    public override void PlayOutAnimation(Action<AbstractTransition> aCompletionCallback)
    {
        StartCoroutine(Fade(1f, 0f, aCompletionCallback));
    }

    private IEnumerator Fade(float aFrom, float aTo, Action<AbstractTransition> aCompletionCallback)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        for (float time = 0f; time < FadeDuration; time += Time.unscaledDeltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(aFrom, aTo, time / FadeDuration);
            yield return null;
        }
        canvasGroup.alpha = aTo;
        aCompletionCallback(this);
    }
}
