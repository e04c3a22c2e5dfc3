/*
 * Runs the combat transition screen. StartTransition shows the screen, plays its in animation and
 * then raises TransitionInCompleted. EndTransition plays the out animation, hides the screen and
 * raises TransitionOutCompleted.
 */
using System;
using UnityEngine;
using BelmeZa;

public class CombatTransitioner : MonoBehaviour {

	public event Action TransitionInCompleted;
	public event Action TransitionOutCompleted;

	/// <summary>
	/// Set only once the screen has loaded. EndTransition dereferences it, so it must not be called
	/// before then.
	/// </summary>
	private AbstractTransition mTransition;

	protected void OnDestroy() {
		TransitionInCompleted = null;
		TransitionOutCompleted = null;
	}

	public void StartTransition () {
		ConManScreenManager.Instance.ShowScreen(EScreen.TransitionCombatView, OnTransitionLoaded);
	}

	private void OnTransitionLoaded (UIScreen aUiScreen) {
		mTransition = aUiScreen.GetComponent<AbstractTransition>();
		mTransition.PlayInAnimation(OnInTransitionDone);
	}

	private void OnInTransitionDone (AbstractTransition aTransition) {
		TransitionInCompleted?.Invoke();
	}

	public void EndTransition () {
		mTransition.PlayOutAnimation(OnOutTransitionDone);
	}

	private void OnOutTransitionDone (AbstractTransition aTransition) {
		// The screen is hidden before listeners are told the transition ended.
		ConManScreenManager.Instance.HideScreen(EScreen.TransitionCombatView);
		TransitionOutCompleted?.Invoke();
	}
}
