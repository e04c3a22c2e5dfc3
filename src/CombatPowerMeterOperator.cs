/*
 * Tracks a power-meter value that starts from the combat configuration and is capped at a maximum,
 * and drives a drag gesture that spends it. RegisterPowerMeter must supply the meter view and drag
 * effect before the value or drag methods run, because they use those references. A drag starts
 * with StartPowerMeterDrag, continues through UpdatePowerMeterDrag calls that aim and stretch the
 * effect, and finishes with one EndPowerMeterDrag that either spends or cancels, raising DragEnded
 * in both cases.
 */
using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;

public class CombatPowerMeterOperator : MonoSingleton<CombatPowerMeterOperator> {
	public int CurrentValue;
	public int MaximumValue;

	private CombatPowerMeter mCombatPowerMeter;
	private CombatPowerMeterDragEffect mCombatPowerMeterDragEffect;

	public event Action DragStarted;
	public event Action DragEnded;

	public bool IsFull {
		get { return CurrentValue >= MaximumValue; }
	}

	public bool IsPowerMeterDrag {
		get;
		private set;
	}

	protected override void Init() {
		var combatConfiguration = CombatModule.Instance.Configuration;
		CurrentValue = combatConfiguration.powerMeterStartValue;
		MaximumValue = combatConfiguration.powerMeterMaximum;
	}

	public void RegisterPowerMeter(
		CombatPowerMeter aCombatPowerMeter,
		CombatPowerMeterDragEffect aCombatPowerMeterDragEffect) {

		mCombatPowerMeter = aCombatPowerMeter;
		mCombatPowerMeterDragEffect = aCombatPowerMeterDragEffect;
	}

	public void IncreaseValue(int aValue) {
		// Zero or negative amounts are ignored, so this method never lowers the meter or replays
		// the ready sound.
		if (aValue < 1) {
			return;
		}

		var wasFull = IsFull;
		CurrentValue += aValue;
		if (CurrentValue > MaximumValue) {
			CurrentValue = MaximumValue;
		}

		mCombatPowerMeter.SetValue((float) CurrentValue / MaximumValue);

		// Example: at 8 of 10, adding 5 gives 13, which is clamped to 10; the meter shows 1.0, and
		// the ready sound plays because the meter was not full before.
		if (!wasFull && IsFull) {
			ConManAudioManager.Instance.PlaySFX("sfx_battle_crowdPowerMeterReady");
		}
	}

	public void ClearValue() {
		CurrentValue = 0;
		mCombatPowerMeter.SetValue(0);
	}

	public void StartPowerMeterDrag() {
		IsPowerMeterDrag = true;
		mCombatPowerMeterDragEffect.Show();
		DragStarted.Raise();
	}

	public void UpdatePowerMeterDrag(PointerEventData aPointerEventData) {
		var targetPos = CombatDragOperator.GetGroundPositionFromPoint(aPointerEventData.position, CombatView.Instance.CombatCamera);
		targetPos.y = 0f;
		var dist = Vector3.Distance(targetPos, mCombatPowerMeterDragEffect.transform.position);

		mCombatPowerMeterDragEffect.transform.LookAt(targetPos, Vector3.up);
		// Stretches the effect along its forward axis toward the target; a target 10 units away
		// gives a z scale of 2.
		mCombatPowerMeterDragEffect.transform.localScale = new Vector3(1, 1, dist/5f);
	}

	public void UpdatePowerMeterDrag(Vector3 aPoint) {
		var dist = Vector3.Distance(aPoint, mCombatPowerMeterDragEffect.transform.position);

		mCombatPowerMeterDragEffect.transform.LookAt(aPoint, Vector3.up);
		mCombatPowerMeterDragEffect.transform.localScale = new Vector3(1, 1, dist / 5f);
	}

	public void EndPowerMeterDrag(PointerEventData aPointerEventData) {
		IsPowerMeterDrag = false;
		var go = aPointerEventData.pointerCurrentRaycast.gameObject;
		var powerAbilityController = go != null ? go.GetComponent<CombatPowerAbilityController>() : null;
		if (powerAbilityController == null) {
			// Falls back to a parent, so a hit on a child object of an ability controller still
			// counts.
			powerAbilityController = go != null ? go.GetComponentInParent<CombatPowerAbilityController>() : null;
			if (powerAbilityController == null) {
				mCombatPowerMeterDragEffect.HideAfterCancel();
				DragEnded.Raise();
				return;
			}
		}

		// The meter is cleared only when the controller is eligible and activation returns true;
		// otherwise the effect cancels and the value stays.
		if (powerAbilityController.IsEligibleForPowerAbility && powerAbilityController.ActivatePowerAbility()) {
			ClearValue();
			mCombatPowerMeterDragEffect.HideAfterAssign();
			
		} else {
			mCombatPowerMeterDragEffect.HideAfterCancel();
		}
		
		DragEnded.Raise();
	}

	public void EndPowerMeterDrag(bool aEmpty) {
		IsPowerMeterDrag = false;

		// The caller decides directly whether the drag used up the meter, with no raycast lookup.
		if (aEmpty) {
			ClearValue();
			mCombatPowerMeterDragEffect.HideAfterAssign();
			
		} else {
			mCombatPowerMeterDragEffect.HideAfterCancel();
		}
		
		DragEnded.Raise();
	}
}
