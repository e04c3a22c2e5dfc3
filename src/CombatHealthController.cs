/*
 * Tracks health between zero and a maximum, ignores damage while invincible or already at zero,
 * and raises HealthDepleted when damage brings health to zero.
 */
using System;
using UnityEngine;


public class CombatHealthController : MonoBehaviour {
	[System.NonSerialized]
	public bool IsInvincible = false;

	public event System.Action HealthDepleted;

	public float CurrentHealth;
	public float MaximumHealth;

	public float NormalizedHealth {
		// Gives a fraction, e.g. 25 of 100 yields 0.25.
		get { return ((float)this.CurrentHealth / (float)this.MaximumHealth); }
	}

	public void DecreaseHealth (float aQuantity) {
		if (this.IsInvincible)
			return;
		
		// Damage to depleted health is ignored, so the event is not raised again until health is
		// restored.
		if( CurrentHealth <= 0 )
			return;

		CurrentHealth -= aQuantity;

		if( CurrentHealth > 0 )
			return;
		
		// Overshoot is clamped, e.g. 5 health hit for 8 ends at 0, not -3.
		CurrentHealth = 0;
		RaiseHealthDepleted();
	}

	public void RestoreHealth (float aQuantity) {
		CurrentHealth += aQuantity;

		if (CurrentHealth > MaximumHealth) {
			CurrentHealth = MaximumHealth;
		}
	}

	public float RestoreHealthPercentage (float aPercentage) {
		// The percentage is a fraction: 0.5 of a maximum of 80 restores 40, and the returned 40
		// ignores any clamping.
		float aQuantity = this.MaximumHealth * aPercentage;
		
		this.RestoreHealth(aQuantity);
		
		return aQuantity;
	}
	
	public void RestoreHealthFully () {
		this.CurrentHealth = this.MaximumHealth;
	}

	private void RaiseHealthDepleted () {
		if (this.HealthDepleted != null)
			this.HealthDepleted();
	}

	public override string ToString () {
		return string.Format("[Health: CurrentHealth={0}, MaximumHealth={1}]", CurrentHealth, MaximumHealth);
	}

}
