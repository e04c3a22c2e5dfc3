/*
 * Advances progress on each BoothConstructionCompleted message. The listener is added in OnStart,
 * not in the empty StartMission, and is removed in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission5 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        Messenger.RemoveListener("BoothConstructionCompleted", IncrementProgress);
    }

    protected override void OnStart()
    {
        Messenger.AddListener("BoothConstructionCompleted", IncrementProgress);
    }

    protected override void StartMission()
    {
        
    }
    #endregion
}
