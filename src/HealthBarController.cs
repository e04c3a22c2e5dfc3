/*
 * Mirrors a Health component on a slider. HookHealthEvent copies the current normalized health and
 * subscribes to the reduce and restore events. Each event plays the reversed or forward stripes
 * animation and refreshes the slider. OnDestroy unsubscribes so Health stops calling a destroyed
 * bar.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarController : UnityBehaviour
{
	private const string ForwardStripesAnimationName = "TimerStripes";
	private const string ReversedStripesAnimationName = "TimerStripesReversed";
	public Slider m_ProgressionSlider;
	public Animator Animator;

	private Health mHealth;

	protected void OnDestroy()
	{
		if(mHealth != null)
		{
			mHealth.HealthReduced -= HandleOnHealthDecreased;
			mHealth.HealthRestored -= HandleOnHealthIncreased;
		}

		base.OnDestroy();
	}

	public void HookHealthEvent(Health aHealth)
	{
		// The field is set before the null check, so hooking null subscribes nothing and OnDestroy
		// then skips unsubscribing.
		mHealth = aHealth;
		if(mHealth == null)
		{
			return;
		}

		this.m_ProgressionSlider.value = this.mHealth.NormalizedHealth;
		this.mHealth.HealthReduced += this.HandleOnHealthDecreased;
		this.mHealth.HealthRestored += this.HandleOnHealthIncreased;
	}

	private void HandleOnHealthDecreased()
	{
		this.Animator.Play(ReversedStripesAnimationName);
		this.m_ProgressionSlider.value = this.mHealth.NormalizedHealth;
	}

	private void HandleOnHealthIncreased()
	{
		this.Animator.Play(ForwardStripesAnimationName);
		this.m_ProgressionSlider.value = this.mHealth.NormalizedHealth;
	}
}
