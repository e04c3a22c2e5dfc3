/*
 * Computes currency amounts, time-based hard-currency prices and a recent sales rate.
 * OnTemplateFilesUpdated must run before any pricing: it loads the configuration (override or
 * first template), compiles the three NCalc cost formulas, fetches the convention time context and
 * registers for updates; until then Configuration, the expressions and mTimeContext are null.
 * Received amounts multiply a configured factor by every registered modifier, while the time-based
 * costs evaluate a formula with remaining seconds bound to "x" and apply the hard-currency cost
 * multiplier. LogSale stores timestamped sales, OnUpdate prunes them every 15 seconds, and
 * GetSaleRatio extrapolates from what remains.
 */
using System.Collections.Generic;
using System.Linq;
using NCalc;
using UnityEngine;

public class EconomyModule : ConfigurableModule<EconomyModule, EconomyConfiguration>, IUpdatable
{
	public com.garrarel.conman.economy.configuration.EconomyConfiguration Configuration { get; private set; }

	public ConsoleLog Log { get; private set; }

	public string FreeText { get; private set; }

	/// <summary>
	/// Each registered modifier's factor is multiplied into received amounts of its currency; the
	/// cost methods ignore these lists.
	/// </summary>
	private readonly List<ISoftCurrencyModifier> mSoftCurrencyModifierList = new List<ISoftCurrencyModifier>();
	private readonly List<IHardCurrencyModifier> mHardCurrencyModifierList = new List<IHardCurrencyModifier>();

	/// <summary>
	/// Rebuilt on each template load; every evaluation overwrites the same "x" parameter on the
	/// shared instance.
	/// </summary>
	private Expression mSpeedUpCostExpression;
	private Expression mRepairCostExpression;
	private Expression mSuperfanHealingCostExpression;

    /// <summary>
    /// Reassigned by each template reload, since OnTemplateFilesUpdated requests a provider for
    /// every buff type again.
    /// </summary>
    public CollectibleBuffProvider WrayEarningBuffProvider { get; private set; }
	public CollectibleBuffProvider BoothEarningBuffProvider { get; private set; }
	public CollectibleBuffProvider MealEarningBuffProvider { get; private set; }
	public CollectibleBuffProvider VipEarningBuffProvider { get; private set; }
	public CollectibleBuffProvider SciFiEarningBuffProvider { get; private set; }
	public CollectibleBuffProvider AllEarningBuffProvider { get; private set; }
    public CollectibleBuffProvider ExperienceEarningBuffProvider { get; private set; }

	/// <summary>
	/// Parameter name the cost formulas must use for the remaining seconds.
	/// </summary>
	private const string SpeedUpSecondsKeyName = "x";

	/// <summary>
	/// False until the first 15-second refresh; until then GetSaleRatio falls back to
	/// template-based offline rates.
	/// </summary>
	private bool mSamplingIsSufficient;
	private float mSamplingRefresh;
	/// <summary>
	/// Expired SaleData objects go to the pool and LogSale reuses them instead of allocating per
	/// sale.
	/// </summary>
	private readonly List<SaleData> mSaleDataList = new List<SaleData>();
	private readonly List<SaleData> mSaleDataPool = new List<SaleData>();
	/// <summary>
	/// Server time of the last pruning; sales logged after it are not counted by the sample ratio
	/// until the next refresh.
	/// </summary>
	private double mLastSamplingTimeStamp;

	private TimeContext mTimeContext;

	protected override void Destroy()
	{
		// Skips unregistering when no UpdateManager instance exists.
		if (!UpdateManager.IsInstantiated) { return; }
		UpdateManager.Instance.Unregister(this);
	}

	protected override void OnModuleReady()
	{
		Log = Logger.GetConsoleLog(ELogCategory.Economy);
		ConventionModule.Instance.ConventionLaunched += OnConventionLaunched;
	}

	protected override void OnTemplateFilesUpdated()
	{
		Configuration = IsConfigurationOverride ? m_ConfigurationOverride.Data : TemplateManager.Instance.GetFirstTemplate<com.garrarel.conman.economy.configuration.EconomyConfiguration>();

		mSpeedUpCostExpression = new Expression(Configuration.speedUpCostFormula);
		mRepairCostExpression = new Expression(Configuration.speedUpRepairCostFormula);
		mSuperfanHealingCostExpression = new Expression(Configuration.speedUpSuperfanHealingCostFormula);

		mTimeContext = TimeModule.Instance.GetTimeContext(ETimeContext.Convention);

		// Registering only here means OnUpdate cannot run before mTimeContext is set.
		UpdateManager.Instance.Register(this);
        WrayEarningBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.WrayEarning);
		BoothEarningBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.BoothEarning);
		MealEarningBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.MealEarning);
		VipEarningBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.VipEarning);
		SciFiEarningBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.SciFiEarning);
		AllEarningBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.AllEarning);
        ExperienceEarningBuffProvider = CollectibleModule.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.ExperienceEarning);
    }

	protected override void OnSaveStateUnloaded() {}

	private void OnConventionLaunched()
	{
		// Unsubscribes on the first launch, so the free-text string is resolved only once.
		ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;
		FreeText = EUiStringId.GetString(EUiStringId.Ui_Timer_Free_Comix);
	}

	/// <summary>
	/// Example: multiplier 1.5 with modifiers 2 and 0.5 gives factor 1.5, so 10 yields 15; the int
	/// cast truncates, so 3 at factor 0.5 returns 1, not 2.
	/// </summary>
	public int GetSoftCurrencyReceived(int aRawQuantity)
	{
		var modifier = (float) Configuration.softCurrencyReceivedMultiplier;
		var count = mSoftCurrencyModifierList.Count;
		for (var i = 0; i < count; i++)
		{
			modifier *= mSoftCurrencyModifierList[i].SoftCurrencyModifier;
		}
		return (int) (aRawQuantity * modifier);
	}

	/// <summary>
	/// Unlike received amounts, costs apply only the configured multiplier, truncated toward zero.
	/// </summary>
	public int GetSoftCurrencyCost(int aRawQuantity)
	{
		return (int) (aRawQuantity * Configuration.softCurrencyCostMultiplier);
	}

	public int GetHardCurrencyReceived(int aRawQuantity)
	{
		var modifier = (float) Configuration.hardCurrencyReceivedMultiplier;
		var count = mHardCurrencyModifierList.Count;
		for (var i = 0; i < count; i++)
		{
			modifier *= mHardCurrencyModifierList[i].HardCurrencyModifier;
		}
		return (int)(aRawQuantity * modifier);
	}

	public int GetHardCurrencyCost(int aRawQuantity)
	{
		return (int) (aRawQuantity * Configuration.hardCurrencyCostMultiplier);
	}
	
	/// <summary>
	/// Under a minute is free; otherwise the formula's result is scaled by GetHardCurrencyCost,
	/// e.g. 59 s costs 0 and 120 s costs formula(120) × hardCurrencyCostMultiplier.
	/// </summary>
	public int GetRushCostForRemainingTime(int aRemainingSeconds)
	{
		if (aRemainingSeconds < 60)
			return 0;

		mSpeedUpCostExpression.Parameters[SpeedUpSecondsKeyName] = aRemainingSeconds;
		var rawHcCost = NCalcUtil.Evaluate(mSpeedUpCostExpression, 0);
		return GetHardCurrencyCost(rawHcCost);
	}

	/// <summary>
	/// Milliseconds are truncated to whole seconds, so 59,999 ms becomes 59 and is free.
	/// </summary>
	public int GetRushCostForRemainingTime(double aRemainingMilliseconds)
	{
		return GetRushCostForRemainingTime((int)(aRemainingMilliseconds / 1000d));
	}

	/// <summary>
	/// TimeLeft is rounded rather than truncated, so 59.6 becomes 60 and is charged, unlike the
	/// millisecond overload.
	/// </summary>
	public int GetRushCostForRemainingTime(SimpleTimer aTimer)
	{
		return GetRushCostForRemainingTime(Mathf.RoundToInt(aTimer.TimeLeft));
	}

	/// <summary>
	/// Same one-minute threshold and scaling as the rush cost, using the repair formula.
	/// </summary>
	public int GetRepairCostForRemainingTime(int aRemainingSeconds)
	{
		if (aRemainingSeconds < 60)
			return 0;

		mRepairCostExpression.Parameters[SpeedUpSecondsKeyName] = aRemainingSeconds;
		var rawHcCost = NCalcUtil.Evaluate(mRepairCostExpression, 0);
		return GetHardCurrencyCost(rawHcCost);
	}

	public int GetRepairCostForRemainingTime(double aRemainingMilliseconds)
	{
		return GetRepairCostForRemainingTime((int) (aRemainingMilliseconds / 1000d));
	}
	/// <summary>
	/// Same threshold and scaling again, using the superfan healing formula.
	/// </summary>
	public int GetHealingCostForRemainingTime(int aRemainingSeconds)
	{
		if (aRemainingSeconds < 60)
			return 0;

		mSuperfanHealingCostExpression.Parameters[SpeedUpSecondsKeyName] = aRemainingSeconds;
		var rawHcCost = NCalcUtil.Evaluate(mSuperfanHealingCostExpression, 0);
		return GetHardCurrencyCost(rawHcCost);
	}

	public int GetHealingCostForRemainingTime(double aRemainingMilliseconds)
	{
		return GetHealingCostForRemainingTime((int)(aRemainingMilliseconds / 1000d));
	}

	public void RegisterSoftCurrencyModifier(ISoftCurrencyModifier aModifier)
	{
        mSoftCurrencyModifierList.AddUnique(aModifier);
	}

	/// <summary>
	/// Removing a modifier that was never registered leaves the list unchanged.
	/// </summary>
	public void UnregisterSoftCurrencyModifier(ISoftCurrencyModifier aModifier)
	{
		mSoftCurrencyModifierList.Remove(aModifier);
	}

	public void RegisterHardCurrencyModifier(IHardCurrencyModifier aModifier)
	{
        mHardCurrencyModifierList.AddUnique(aModifier);
	}

	public void UnregisterHardCurrencyModifier(IHardCurrencyModifier aModifier)
	{
		mHardCurrencyModifierList.Remove(aModifier);
	}

	#region Sale ratio
	public int GetSaleRatio()
	{
		return mSamplingIsSufficient ? GetSampleSaleRatio() : GetOfflineSaleRatio();
	}

	/// <summary>
	/// Sums incomePerSale / offlineSaleInterval × 60 over booths, skipping any with either value
	/// zero to avoid dividing by zero; e.g. 10 per sale at interval 30 adds 20, and the total is
	/// floored.
	/// </summary>
	private int GetOfflineSaleRatio()
	{
		var offlineSale = ConventionComponent.Instance.Booths.Sum(booth =>
			booth.Template.incomePerSale == 0 || booth.Template.offlineSaleInterval == 0 ?
				0 :
				(float) booth.Template.incomePerSale / booth.Template.offlineSaleInterval * 60
		);

		return Mathf.FloorToInt(offlineSale);
	}

	/// <summary>
	/// Counts only sales stamped at or before the last refresh, then multiplies by 4; e.g. sales of
	/// 10, 20 and 30 give 240.
	/// </summary>
	private int GetSampleSaleRatio()
	{
		return mSaleDataList.Sum(data =>
			data.TimeStamp <= mLastSamplingTimeStamp ? data.Value : 0
		) * 4;
	}

	public void LogSale(int aValue)
	{
		SaleData data;

		if (mSaleDataPool.Count > 0)
		{
			// Taking from the end of the pool keeps the removal cheap.
			data = mSaleDataPool.Last();
			mSaleDataPool.RemoveAt(mSaleDataPool.Count - 1);
		}
		else
		{
			data = new SaleData();
		}

		data.Value = aValue;
		data.TimeStamp = TimeModule.Instance.ServerTimestamp;

		mSaleDataList.Add(data);
	}

	public void OnUpdate()
	{
		// Accumulates convention-context delta time and acts once it reaches 15, then resets.
		mSamplingRefresh += mTimeContext.DeltaTime;

		if (mSamplingRefresh < 15f) { return; }
		mSamplingRefresh = 0f;

		RefreshSaleSampling();
		mSamplingIsSufficient = true;
	}

	private void RefreshSaleSampling()
	{
		// Stores the refresh time, then moves sales older than 15000 timestamp units before it
		// into the pool.
		var expiration = (mLastSamplingTimeStamp = TimeModule.Instance.ServerTimestamp) - 15000;
		var expiredDataList = mSaleDataList.FindAll(data => data.TimeStamp < expiration);
		mSaleDataList.RemoveRange(expiredDataList);
		mSaleDataPool.AddRange(expiredDataList);
	}

	#endregion
}

/// <summary>
/// Pooled sale record: amount and server timestamp when logged.
/// </summary>
public class SaleData
{
	public int Value;
	public double TimeStamp;
}
