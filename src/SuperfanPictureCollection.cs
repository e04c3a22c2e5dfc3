/*
 * Tracks one superfan's picture count, kept in that superfan's save data, against a cap that comes
 * from its current rank. Pictures arrive one at a time through the crowd controller, or in bulk
 * for time spent offline. Each accepted addition grants experience, and reaching the cap raises an
 * event until ConsumePicture resets the count to zero.
 */
using System;
using UnityEngine;
using BelmeZa;
using SuperfanRankTemplate = com.garrarel.conman.inventory.superfan.type.rank.SuperfanRank;

public class SuperfanPictureCollection : MonoBehaviour
{
    /// <summary>
    /// Read through Superfan on every access, so Superfan must be set, as Awake does, before
    /// Pictures is used.
    /// </summary>
    private SuperfanData Data => Superfan.Data;

    [HideInInspector]
    public Superfan Superfan;

    public int Pictures
    {
        get => Data.Pictures;
        private set => Data.Pictures = value;
    }


    public int RewardTweetValue;

    public int MaxPicture;

    public double OfflinePictureInterval;

    /// <summary>
    /// Example: 3 pictures with a cap of 4 give 0.75; a cap of 0 or less gives 0.
    /// </summary>
    public float PictureCompleteness => MaxPicture <= 0 ? 0.0f : (float)Pictures / (float)MaxPicture;

    public event Action<Superfan> PictureTaken;

    public event Action<Superfan> PictureMaximumReached;

    public event Action<Superfan> PictureConsumed;

    private void RaisePictureTaken() {
        PictureTaken?.Invoke(Superfan);
    }

    private void RaisePictureMaximumReached() {
        PictureMaximumReached?.Invoke(Superfan);
    }

    private void RaisePictureConsumed() {
        PictureConsumed?.Invoke(Superfan);
    }

    private void Awake() {
        Superfan = GetComponent<Superfan>();
    }

    /// <summary>
    /// Lowering the cap here does not trim stored Pictures; the next AddPicture clamps the count.
    /// </summary>
    public void UpdateData(SuperfanRankTemplate aRank) {
        RewardTweetValue = aRank.rewardTweetsValue;
        MaxPicture = aRank.picturesMaximum;
        OfflinePictureInterval = aRank.offlinePictureInterval;
    }

    public void ApplyOfflineEffect(TimeSpan aTimeSpent) {
        // Example: 3600 seconds offline with an interval of 600 adds 6 pictures; a partial
        // interval is floored away.
        AddPicture(Mathf.FloorToInt((float) (aTimeSpent.TotalSeconds / OfflinePictureInterval)));
    }

    public bool AddPicture(int aAmount = 1)
    {
        if (aAmount <= 0)
        {
            return false;
        }
        
        // The count is clamped at the cap, so extra pictures are dropped.
        Pictures = Mathf.Min(Pictures + aAmount, MaxPicture);

        RaisePictureTaken();
        Superfan.UpdateTimeStamp();

        // Experience is granted on every accepted call, even when the count was already at the
        // cap.
        MonoSingleton<InventoryModule>.Instance.AddExperience(Superfan.CurrentRank.experiencePerPictureFormula);

        // Returns true only when the count has reached the cap.
        if (Pictures < MaxPicture)
        {
            return false;
        }

        RaisePictureMaximumReached();
        return true;
    }

    public void ConsumePicture()
    {
        Pictures = 0;
        Superfan.UpdateTimeStamp();
        RaisePictureConsumed();
    }

    public bool RequestTakePicture()
    {
        // Refuses when full, or when there is no controller to take the picture.
        if (PictureCompleteness >= 1.0f)
        {
            return false;
        }
        SuperfanController superfanController = MonoSingleton<SuperfanModule>.Instance.GetSuperfanController(Superfan);
        if (superfanController == null)
        {
            return false;
        }

        superfanController.PictureCollector.TakePicture();
        Messenger.Broadcast("SuperfanPictureTaken");
        return true;
    }
}
