/*
 * Serializable record of one player's analytics counters and flags: session count, shop visits per
 * shop, currency earned, bought, owned and spent, battles, gold con bags and recordings. A new
 * instance starts every field at false or 0, which LocalAnalyticsStream uses as its fallback
 * state.
 */
using System;

[Serializable]
public class AnalyticSaveData
{
    public bool AnalyticInitialized;
    public bool FirstHCPuchaseLogged;
    public long AccountCreationDate;

    public int NumberSessionPlayed;
    public int ShopSoftCurrencyVisits;
    public int ShopSpecialOfferVisits;
    public int ShopHardCurrencyVisits;
    public int ShopConBagVisits;

    // Progression
    public int HardCurrencyEarnedFree;
    public int HardCurrencyBought;
    public int SoftCurrencyEarnedFree;
    public int SoftCurrencyBought;
    public int BattleTotal;
    public int BattleWon;

    // SuperFan
    public int GoldconBagBought;
    public int GoldconBagReceivedAsGift;

    // Player Currency balance

    public int HardCurrencyOwnedTotal;
    public int HardCurrencySpentTotal;
    public int SoftCurrencyOwnedTotal;
    public int SoftCurrencySpentTotal;

    // Everyplay recordings
    public int TotalEveryplayRecordings;
}
