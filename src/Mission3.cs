/*
 * Advances progress on every PlayerDefenseSuccessful message. The listener is added in
 * StartMission and removed in Destroy, and the key must match the sender's string exactly.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission3 : AbstractMission
{   
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        Messenger.RemoveListener("PlayerDefenseSuccessful", IncrementProgress);
    }

    protected override void StartMission()
    {
        Messenger.AddListener("PlayerDefenseSuccessful", IncrementProgress);
    }
    #endregion
}
