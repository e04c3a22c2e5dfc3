/*
 * Advances progress on each BoothCashCollected message; the listener is added in StartMission and
 * removed in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission7 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        Messenger.RemoveListener("BoothCashCollected", IncrementProgress);
    }

    protected override void StartMission()
    {
        Messenger.AddListener("BoothCashCollected", IncrementProgress);
    }
   
    #endregion
}
