using System;
using DG.Tweening;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Holds a stand's unsold earnings in Bank, capped at MaxMoney unless the cap has been removed.
/// </summary>
public class Merchand : MonoBehaviour
{
    public int UnitPrice = 10;

    public float MaxMoney = 10f;

    public event Action MaxMoneyReached;
    
    public int Bank;
    public Func<double> BuffMultiplierProvider;

    public double BuffMultiplier => BuffMultiplierProvider?.Invoke() ?? 1;

    /// <summary>
    /// Example: Bank 45 with a multiplier of 1.5 gives 67.5, floored to 67.
    /// </summary>
    public int BankCollectionReward => Mathf.FloorToInt((float)(Bank * BuffMultiplier));

    public float NormalizedBank => Bank / MaxMoney;

    /// <summary>
    /// When true, <see cref="Sell"/> no longer caps money in bank at <see cref="MaxMoney"/>.
    /// </summary>
    public bool MaxMoneyCapRemoved { get; private set; }

    /// <summary>
    /// True when max money is enabled (max > 0), cap not removed, and bank reached or exceeded max.
    /// </summary>
    public bool HasReachedMaxMoney =>
        MaxMoney > 0f && !MaxMoneyCapRemoved && Bank >= MaxMoney;

    /// <summary>
    /// Removes the cap at <see cref="MaxMoney"/>; allows the bank to grow without cap.
    /// </summary>
    public void RemoveMaxMoneyCap()
    {
        MaxMoneyCapRemoved = true;
    }

    /// <summary>
    /// A sale that would push Bank past MaxMoney is refused whole rather than clamped, so it earns
    /// 0.
    /// </summary>
    public int Sell()
    {
        if (MonoSingleton<InventoryModule>.Instance.UserLevel < MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForBoothSales)
        {
            return 0;
        }

        int moneyEarned = UnitPrice;

        if (MaxMoneyCapRemoved)
        {
            Bank += moneyEarned;
            return moneyEarned;
        }

        if (Bank + moneyEarned > MaxMoney)
        {
            return 0;
        }
        else
        {
            Bank += moneyEarned;
            // With UnitPrice 10 and MaxMoney 25, the bank stops at 20 and the event never fires.
            if (Bank >= MaxMoney && MaxMoneyReached != null)
            {
                MaxMoneyReached.Invoke();
            }
            return moneyEarned;
        }
    }
    
    /// <summary>
    /// Credits sales made while away in one step, clamping to MaxMoney where Sell would refuse the
    /// sale.
    /// </summary>
    public void SellOffline(int aNumberOfSell)
    {
        if(MonoSingleton<InventoryModule>.Instance.UserLevel < MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForBoothSales)
        {
            return;
        }
        
        // A full bank earns nothing offline, unless the cap has been removed.
        if(!MaxMoneyCapRemoved && Bank >= MaxMoney)
        {
            return;
        }

        int moneyEarned = aNumberOfSell * UnitPrice;

        Bank += moneyEarned;
        if (Bank < MaxMoney)
        {
            // Sell more until hitting the bank cap
            return;
        }

        // Example: Bank 80, MaxMoney 100, 3 sales of 10 gives 110, clamped to 100.
        if (!MaxMoneyCapRemoved)
        {
            Bank = (int)MaxMoney;
            MaxMoneyReached?.Invoke();
        }
    }
    
    public bool MaxMoneyInBankReached()
    {
        return Bank >= MaxMoney && MaxMoney > 0;
    }

    public void CollectMoney()
    {
        Bank = 0;
    }

}
