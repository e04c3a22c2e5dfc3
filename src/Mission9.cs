/*
 * Advances progress on each BoothSaleCompleted message and ignores the sale value it carries.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission9 : AbstractMission
{
    #region Public methods
        
    #endregion

    #region Private methods

    protected override void Destroy()
    {
        // Typing the handler as Action<int> picks the Messenger overload that carries an int. This
        // delegate is new, but it equals the one added in StartMission because both wrap the same
        // method on the same instance, so the removal matches.
        System.Action<int> lBoothSaleCompletedHandler = OnBoothSaleCompleted;
        Messenger.RemoveListener("BoothSaleCompleted", lBoothSaleCompletedHandler);
    }

    protected override void StartMission()
    {
        System.Action<int> lBoothSaleCompletedHandler = OnBoothSaleCompleted;
        Messenger.AddListener("BoothSaleCompleted", lBoothSaleCompletedHandler);
    }

    private void OnBoothSaleCompleted(int aSale)
    {
        IncrementProgress();
    }

    #endregion
}
