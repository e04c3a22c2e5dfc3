/*
 * Base bubble component tracking animation start and completion, notifying listeners through an
 * event once an animation ends.
 */
using System;
using UnityEngine;

public abstract class AbstractBubble : MonoBehaviour
{
	public EBubbleType m_Type;

	public bool m_IsAnimationStarted;

	public event Action AnimationDone;

	public bool IsAnimationDone { get; private set; }

	public virtual void PlayAnimation()
	{
		m_IsAnimationStarted = true;
		IsAnimationDone = false;
	}

	protected virtual void EndAnimation()
	{
		// Flags are set before raising the event, so handlers already read the finished state.
		IsAnimationDone = true;
		m_IsAnimationStarted = false;

		RaiseAnimationDone();
	}

	private void RaiseAnimationDone()
	{
		AnimationDone?.Invoke();
	}
}
