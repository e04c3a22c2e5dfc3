using System;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Sends the game's analytics events to every analytics controller (IAnalyticController) on its
/// game object, and keeps the player's analytics counters (AnalyticSaveData) in their own local file.
/// The counters are read from the file on first use and written when the application pauses or
/// quits.
/// </summary>
public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private readonly List<IAnalyticController> mControllerList = new List<IAnalyticController>();
    private LocalAnalyticsStream mStream;

    /// <summary>
    /// The counters kept between sessions; loaded on first use.
    /// </summary>
    public AnalyticSaveData SavedData
    {
        get
        {
            if (mStream == null)
                LoadSavedData();
            return mStream.SavedData;
        }
    }

    /// <summary>
    /// The DeltaDNA Engage decisions, or null when no DeltaDNA controller has started.
    /// </summary>
    public DeltaDNAEngageController Engage
    {
        get
        {
            for (int i = 0; i < mControllerList.Count; i++)
            {
                var deltaDNAController = mControllerList[i] as DeltaDNAAnalyticController;
                if (deltaDNAController != null && deltaDNAController.IsInitialized)
                    return deltaDNAController.DeltaDNAEngageController;
            }
            return null;
        }
    }

    protected override void Init()
    {
        GetComponents(mControllerList);
        for (int i = 0; i < mControllerList.Count; i++)
            mControllerList[i].Initialize();
    }

    /// <summary>
    /// Passes the event to each controller; a controller that has not started drops it.
    /// </summary>
    public void LogEvent(BaseAnalyticEvent aEvent)
    {
        if (aEvent == null)
            return;

        for (int i = 0; i < mControllerList.Count; i++)
            mControllerList[i].LogEvent(aEvent);
    }

    /// <summary>
    /// Percentage of the battles played that were won; 0 before the first battle.
    /// </summary>
    public int GetBattleRatio()
    {
        AnalyticSaveData data = SavedData;
        return data.BattleTotal <= 0 ? 0 : data.BattleWon * 100 / data.BattleTotal;
    }

    /// <summary>
    /// Percentage of the golden con bags obtained that were bought rather than received as gifts; 0
    /// before the first one.
    /// </summary>
    public int GetConBagPurchaseRatio()
    {
        AnalyticSaveData data = SavedData;
        int total = data.GoldconBagBought + data.GoldconBagReceivedAsGift;
        return total <= 0 ? 0 : data.GoldconBagBought * 100 / total;
    }

    /// <summary>
    /// Reads the counters; a first run records the account creation date. Each load is a new session.
    /// </summary>
    private void LoadSavedData()
    {
        mStream = new LocalAnalyticsStream(ESaveTechnology.JsonFullSerializer);
        mStream.Load();
        if (mStream.SavedData == null)
            mStream.SavedData = new AnalyticSaveData();

        AnalyticSaveData data = mStream.SavedData;
        if (!data.AnalyticInitialized)
        {
            data.AnalyticInitialized = true;
            data.AccountCreationDate = (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
        }
        data.NumberSessionPlayed++;
    }

    private void SaveData()
    {
        if (mStream != null)
            mStream.Save();
    }

    protected void OnApplicationPause(bool aIsPaused)
    {
        if (aIsPaused)
            SaveData();
    }

    protected void OnApplicationQuit()
    {
        SaveData();
        for (int i = 0; i < mControllerList.Count; i++)
            mControllerList[i].ApplicationQuit();
    }
}
