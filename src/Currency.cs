/*
 * Holds one currency balance of a given type on a game object and changes it through Add and
 * Substract, which both reject negative amounts. Each successful change updates the matching owned
 * or spent analytics total and plays the type's gain or spend sound. It then raises OnAdd or
 * OnSubtract with the amount changed, not the new balance. SetQuantity writes the balance
 * directly, with no analytics, sound or event.
 */
using UnityEngine;

public class Currency : MonoBehaviour 
{
	#region Public Member(s)
	
	public ECurrencyType CurrencyType;
	public int Quantity;
	#endregion

	#region Public Event(s)

	/// <summary>
	/// Both receive only the amount of that call; the resulting total is read from Quantity.
	/// </summary>
	public System.Action<int> OnAdd;
	public System.Action<int> OnSubtract;

	#endregion
	/// <summary>
	/// Equal amounts pass: with Quantity 10, a cost of 10 is allowed and leaves 0.
	/// </summary>
	public bool IsEnoughFund(int aQuantity)
	{
		return aQuantity <= Quantity;
	}

	public void Add(int aQuantity)
	{
		if (aQuantity < 0)
		{
		    return;
		}

		UpdateCurrencyTotalOwnedAnalytic(aQuantity);
		
		Quantity += aQuantity;
		PlayCurrencyGainSound();
		if (OnAdd != null)
		{
			OnAdd.Invoke(aQuantity);
		}
	}

	/// <summary>
	/// An amount above the balance changes nothing, records nothing and raises no event, so callers
	/// that must know the outcome check IsEnoughFund first.
	/// </summary>
	public void Substract(int aQuantity)
	{
		if (aQuantity < 0)
		{
			return;
		}

		if (IsEnoughFund(aQuantity))
		{
			UpdateCurrencyTotalSpentAnalytic(aQuantity);
			PlayCurrencySpentSound();
			Quantity -= aQuantity;
			if (OnSubtract != null)
			{
				OnSubtract.Invoke(aQuantity);
			}
		}
	}

	public void SetQuantity(int aQuantity)
	{
		Quantity = aQuantity;
	}

	private void PlayCurrencySpentSound()
	{
		string sound = "NONE";
		
		// Types other than Hard and Soft keep the placeholder name, which is still passed to the
		// audio manager.
		switch (CurrencyType)
		{
			case ECurrencyType.Hard:
				sound = "sfx_inGame_spendHardCurrency";
				break;
			case ECurrencyType.Soft:
				sound = "sfx_inGame_spendSoftCurrency";
				break;
		}
		
		ConManAudioManager.Instance.PlaySFX(sound, 0.9f, 0f, 0f);
	}

	private void PlayCurrencyGainSound()
	{
		string sound = "NONE";

		switch (CurrencyType)
		{
			case ECurrencyType.Hard:
				sound = "sfx_inGame_collectHardCurrency";
				break;
			case ECurrencyType.Soft:
				sound = "sfx_inGame_collectSoftCurrency";
				break;
		}
		
		ConManAudioManager.Instance.PlaySFX(sound, 0.9f, 0f, 0f);
	}
	
	#region ToString Override
	
	public override string ToString()
	{
		// Outside debug environments the detailed text is withheld and the base object string is
		// returned.
		if (!EnvironmentUtil.IsDebugEnvironment)
		{
			return base.ToString();
		}

		return string.Format("[Currency - CurrencyType: {0}, Quantity: {1}]",
						 	 CurrencyType,
							 Quantity);
	}
	
	#endregion

	private void UpdateCurrencyTotalOwnedAnalytic(int aQuantity)
	{
		switch (CurrencyType)
		{
			case ECurrencyType.Hard:
				AnalyticsManager.Instance.SavedData.HardCurrencyOwnedTotal += aQuantity;
				break;
			case ECurrencyType.Soft:
				AnalyticsManager.Instance.SavedData.SoftCurrencyOwnedTotal += aQuantity;
				break;
		}
	}

	private void UpdateCurrencyTotalSpentAnalytic(int aQuantity)
	{
		switch (CurrencyType)
		{
			case ECurrencyType.Hard:
				AnalyticsManager.Instance.SavedData.HardCurrencySpentTotal += aQuantity;
				break;
			case ECurrencyType.Soft:
				AnalyticsManager.Instance.SavedData.SoftCurrencySpentTotal += aQuantity;
				break;
		}
	}
}
