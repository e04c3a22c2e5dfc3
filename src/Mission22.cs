/*
 * Each GivingTip raised by the Karen member of CrowdComponent.Instance calls IncrementProgress
 * directly; the handler is hooked in StartMission and unhooked in Destroy.
 */
using com.garrarel.conman.mission.specialization;

public class Mission22 : AbstractMission
{
    #region Public methods
  
    #endregion

    #region Private methods

    protected override void Destroy()
    {
        CrowdComponent.Instance.Karen.GivingTip -= IncrementProgress;
    }

    protected override void StartMission()
    {
        CrowdComponent.Instance.Karen.GivingTip += IncrementProgress;
    }

    #endregion
}
