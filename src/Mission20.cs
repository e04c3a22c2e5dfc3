/*
 * Each UploadStarted raised by EveryplayModule calls IncrementProgress directly; the handler is
 * attached in StartMission and detached in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission20 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        MonoSingleton<EveryplayModule>.Instance.UploadStarted -= IncrementProgress;
    }

    protected override void StartMission()
    {
        MonoSingleton<EveryplayModule>.Instance.UploadStarted += IncrementProgress;
    }
    #endregion
}
