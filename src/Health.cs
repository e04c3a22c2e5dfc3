/*
 * Tracks a float health value against a maximum and raises reduced, restored or depleted events as
 * it changes. DecreaseHealth and the restore methods clamp into the range zero to maximum.
 * SetHealth and the NormalizedHealth setter store values unclamped.
 */
using BelmeZa.Extension.Unity;
using System;
using UnityEngine;

public class Health : MonoBehaviour
{
	public event Action HealthReduced;

	public event Action HealthRestored;

	public event Action HealthDepleted;

	public float CurrentHealth;

	public float MaximumHealth;

	public float NormalizedHealth
	{
		get
		{
			// With a zero maximum, the float division gives NaN or infinity rather than throwing.
			return CurrentHealth / MaximumHealth;
		}
		set
		{
			// An equal value counts as a reduction. Example: with maximum 100 and current 50,
			// setting 0.3 stores 30 and raises HealthReduced.
			bool isRestored = value > NormalizedHealth;
			CurrentHealth = value * MaximumHealth;
			if (isRestored)
			{
				RaiseHealthRestored();
				return;
			}
			RaiseHealthReduced();
			if (CurrentHealth.ApproximatesTo(0f, 0f))
			{
				RaiseHealthDepleted();
			}
		}
	}

	public bool IsAtMaxHealth
	{
		get
		{
			return CurrentHealth.ApproximatesTo(MaximumHealth, 0f);
		}
	}

	public void Initialize()
	{
	}

	public void Initialize(float aNormalizedHealth, float aMaximumHealth)
	{
		MaximumHealth = aMaximumHealth;
		// Example: a normalized 1.5 with maximum 100 clamps to 100.
		CurrentHealth = Mathf.Clamp(aNormalizedHealth * aMaximumHealth, 0f, MaximumHealth);
	}

	public void SetHealth(float aValue)
	{
		// This path never raises HealthDepleted, even when the new value is zero.
		if (!CurrentHealth.ApproximatesTo(aValue, 0f))
		{
			bool isRestored = aValue > CurrentHealth;
			CurrentHealth = aValue;
			if (isRestored)
			{
				RaiseHealthRestored();
			}
			else
			{
				RaiseHealthReduced();
			}
		}
	}

	public void DecreaseHealth(float aQuantity)
	{
		// Health that is already empty raises nothing. Example: current 5 decreased by 10 clamps
		// to 0, raising HealthReduced then HealthDepleted.
		if (!CurrentHealth.ApproximatesTo(0f, 0f))
		{
			CurrentHealth = Mathf.Clamp(CurrentHealth - aQuantity, 0f, MaximumHealth);
			RaiseHealthReduced();
			if (CurrentHealth.ApproximatesTo(0f, 0f))
			{
				CurrentHealth = 0f;
				RaiseHealthDepleted();
			}
		}
	}

	public void RestoreHealth(float aQuantity)
	{
		// Zero or negative amounts and full health are ignored. Example: current 90 plus 25 clamps
		// to the maximum of 100.
		if (!(aQuantity <= 0f) && !CurrentHealth.ApproximatesTo(MaximumHealth, 0f))
		{
			CurrentHealth = Mathf.Clamp(CurrentHealth + aQuantity, 0f, MaximumHealth);
			RaiseHealthRestored();
		}
	}

	public void RestoreHealthPercentage(float aPercentage)
	{
		// The percentage is a fraction: 0.25 of a maximum of 200 restores 50.
		float aQuantity = MaximumHealth * aPercentage;
		RestoreHealth(aQuantity);
	}

	public void RestoreHealthFully()
	{
		if (!CurrentHealth.ApproximatesTo(MaximumHealth, 0f))
		{
			CurrentHealth = MaximumHealth;
			RaiseHealthRestored();
		}
	}

	private void RaiseHealthReduced()
	{
		if (this.HealthReduced != null)
		{
			this.HealthReduced();
		}
	}

	private void RaiseHealthRestored()
	{
		if (this.HealthRestored != null)
		{
			this.HealthRestored();
		}
	}

	private void RaiseHealthDepleted()
	{
		if (this.HealthDepleted != null)
		{
			this.HealthDepleted();
		}
	}

	public override string ToString()
	{
		return $"[Health CurrentHealth={CurrentHealth}, MaximumHealth={MaximumHealth}]";
	}

	[ContextMenu("Decrease Health")]
	private void TestDecreaseHealth()
	{
		DecreaseHealth(10f);
	}
}
