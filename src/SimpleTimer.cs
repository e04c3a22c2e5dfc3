/*
 * Counts a value down in steps and mirrors the progress onto a Slider, raising Updated on each
 * step and TimeOut once the count is no longer positive. Start, reset and set-time calls each run
 * the same coroutine, which waits on a shared suspension object between steps. That object lasts
 * one second in the chosen time context.
 */
using System;
using System.Collections;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class SimpleTimer : MonoBehaviour
{
	public event System.Action Updated;

	public event System.Action TimeOut;

	public event System.Action Destroyed;

	private void RaiseUpdated()
	{
		if (this.Updated != null)
		{
			this.Updated();
		}
	}

	private void RaiseTimeOut()
	{
		if (this.TimeOut != null)
		{
			this.TimeOut();
		}
	}

	private void RaiseDestroyed()
	{
		if (this.Destroyed != null)
		{
			this.Destroyed();
		}
	}

	public Func<float> Provider;

	public Slider Slider;

	public float InitialTime;

	public float TimeLeft;

	public GameObject TogglableComponent;

	public bool IsReversed;

	public ETimeContext TimeContext
	{
		set
		{
			// The running coroutine reads this field at every step, so a new context takes effect
			// from the next wait.
			Suspend = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(value, 1f);
		}
	}

	private SuspendForSeconds Suspend;

	protected virtual void Awake()
	{
		Suspend = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.General, 1f);
		TimeLeft = InitialTime;
	}

	protected virtual void OnDestroy()
	{
		UnityEngine.Object.Destroy(TogglableComponent);
		RaiseDestroyed();
		StopAllCoroutines();
	}

	public virtual void StartTimer()
	{
		StartCoroutine(StartTimerCoroutine());
	}

	public virtual void StopTimer()
	{
		StopAllCoroutines();
	}

	public virtual void ResetTimer()
	{
		// Stopping first prevents a second countdown coroutine from running alongside this one,
		// which would subtract twice per step.
		StopAllCoroutines();
		TimeLeft = InitialTime;
		StartTimer();
	}

	public virtual void SetTimeLeft(float aTimeLeft)
	{
		StopAllCoroutines();
		TimeLeft = aTimeLeft;
		StartTimer();
	}

	private System.Collections.IEnumerator StartTimerCoroutine()
	{
		while (TimeLeft > 0f)
		{
			// Example: InitialTime 10 and TimeLeft 4 give 0.4, shown as 0.6 when IsReversed. When
			// a Provider is set, its value is used instead and TimeLeft is not decreased here.
			float normalized = ((Provider != null) ? Provider() : (TimeLeft / InitialTime));
			Slider.value = ((!IsReversed) ? normalized : (1f - normalized));
			if (Provider == null)
			{
				TimeLeft -= 1f;
			}
			RaiseUpdated();
			yield return Suspend;
		}
		RaiseTimeOut();
	}
}
