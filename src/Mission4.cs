/*
 * Advances progress on each PlayerSuperfanAbilitUsed message, matched exactly as spelled here. The
 * listener is added in StartMission and removed in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission4 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        Messenger.RemoveListener("PlayerSuperfanAbilitUsed", IncrementProgress);
    }

    protected override void StartMission()
    {
        Messenger.AddListener("PlayerSuperfanAbilitUsed", IncrementProgress);
    }
    #endregion
}
