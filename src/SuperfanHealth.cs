/*
 * Manages one superfan's health. The current value lives in the shared SuperfanData, while the
 * maximum and the regeneration rate come from the rank and the template. Offline regeneration,
 * full heals and drops to the minimum change this data and are mirrored to the superfan's
 * controller from SuperfanModule when one exists. Every actual change of health stamps the
 * superfan's timestamp and raises HealthUpdated.
 */
using com.garrarel.conman.inventory.superfan.type;
using com.garrarel.conman.inventory.superfan.type.rank;
using BelmeZa;
using System;
using UnityEngine;
public class SuperfanHealth : MonoBehaviour
{
    [HideInInspector] public Superfan Superfan;

    public int MaxHealth;
    public int RegenValue;
    public double RegenInterval;
    private com.garrarel.conman.inventory.superfan.type.Superfan Template { get { return Superfan.Template; } }
    private SuperfanData Data { get { return Superfan.Data; } }
    private SuperfanProgression Progression { get { return Superfan.Progression; } }
    public int Health
    {
        get
        {
            return Data.Health;
        }
        set
        {
            int oldHealth = Health;
            // The value is clamped to the range 1 to MaxHealth, so stored health never reaches 0;
            // a set that leaves the value unchanged neither stamps the time nor raises the event.
            Data.Health = Mathf.Clamp(value, 1, MaxHealth);
            if (Health == oldHealth)
            {
                return;
            }
            Superfan.UpdateTimeStamp();
            RaiseHealthUpdated();
        }
    }
    public int StartingMaxHP { get { return Template.rankList[0].maximumHealth; } }
    public float HealthFullness
    {
        get
        {
            // For example, 30 of 120 gives 0.25, and a zero maximum or zero health reads as full.
            // The setter rounds up, so 0.5 of 75 becomes 38.
            return (MaxHealth <= 0) || (Health <= 0) ? 1f : (float)Health / MaxHealth;
        }
        set
        {
            Health = Mathf.CeilToInt(value * MaxHealth);
        }
    }
    public bool IsHurt { get { return Health < MaxHealth; } }
    public int FullHealPrice
    {
        get
        {
            // For example, with a maximum of 100, health of 40, and regeneration of 5 per 60
            // seconds, the result is 60 / 5 * 60 = 720 seconds, which EconomyModule then prices.
            int healthToGain = MaxHealth - Health;
            double healingCooldown = ((float)healthToGain / RegenValue) * RegenInterval;
            return MonoSingleton<EconomyModule>.Instance.GetHealingCostForRemainingTime((int)healingCooldown);
        }
    }
    public event Action<Superfan> HealthUpdated = delegate { };

    private void RaiseHealthUpdated()
    {
        HealthUpdated(Superfan);
    }

    private void Awake()
    {
        Superfan = GetComponent<Superfan>();
    }

    public void UpdateData(Superfan aSuperfan, SuperfanRank aRank)
    {
        // Returns early when the maximum is unchanged, so RegenValue and RegenInterval are
        // refreshed only when the rank's maximum differs.
        if (MaxHealth == aRank.maximumHealth)
        {
            return;
        }
        MaxHealth = aRank.maximumHealth;
        RegenValue = aSuperfan.Template.regenValue;
        RegenInterval = aSuperfan.Template.regenInterval;
        if (!Progression.IsUnlocked)
        {
            return;
        }
        var superfanController = MonoSingleton<SuperfanModule>.Instance.GetSuperfanController(Superfan);
        if (superfanController != null)
        {
            superfanController.Health.MaximumHealth = MaxHealth;
        }
    }

    public void ApplyOfflineEffect(TimeSpan aTimeSpent)
    {
        // Only whole regeneration intervals count: 650 seconds at 60 seconds per tick adds 10
        // times RegenValue, and the Health setter caps the result at MaxHealth.
        Health += Mathf.FloorToInt((float)(aTimeSpent.TotalSeconds / RegenInterval)) * RegenValue;
        var superfanController = MonoSingleton<SuperfanModule>.Instance.GetSuperfanController(Superfan);
        if (superfanController != null)
        {
            superfanController.Health.SetHealth(Health);
        }
    }

    public bool RequestRestoreHealthFully(bool aFreeOfCharge = true)
    {
        if (!Progression.IsUnlocked)
        {
            return false;
        }
        if (!IsHurt)
        {
            return false;
        }
        HealthFullness = 1f;
        var superfanController = MonoSingleton<SuperfanModule>.Instance.GetSuperfanController(Superfan);
        if (superfanController == null)
        {
            return false;
        }
        // A paid heal charges the hard-currency wallet the full-heal price and returns false
        // without charging when funds fall short.
        if (!aFreeOfCharge)
        {
            var wallet = MonoSingleton<InventoryModule>.Instance.GetCurrency(ECurrencyType.Hard);
            int price = FullHealPrice;
            if (!wallet.IsEnoughFund(price))
            {
                return false;
            }
            wallet.Substract(price);
        }
        superfanController.Health.RestoreHealthFully();
        return true;
    }

    public bool RequestReduceHealthToMinimum()
    {
        if (!Progression.IsUnlocked)
        {
            return false;
        }
        // 1 is the lowest value stored locally, so there is nothing left to reduce.
        if (Health <= 1)
        {
            return false;
        }
        var superfanController = MonoSingleton<SuperfanModule>.Instance.GetSuperfanController(Superfan);
        if (superfanController == null)
        {
            return false;
        }
        // Subtracts the controller's entire current health, then starts its regeneration.
        superfanController.Health.DecreaseHealth(superfanController.Health.CurrentHealth);
        superfanController.HealthRegeneration.StartRegeneration(true);
        return true;
    }
}
