/*
 * Advances progress whenever CrowdComponent reports a completed task of type PaperPlease,
 * whichever staff member completed it. The handler is attached in StartMission and detached in
 * Destroy.
 */
using com.garrarel.conman.mission.specialization;

public class Mission30 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        CrowdComponent.Instance.OnTaskCompleted-= Instance_OnTaskAssigned;
    }
    protected override void StartMission()
    {
        CrowdComponent.Instance.OnTaskCompleted += Instance_OnTaskAssigned;
    }

    private void Instance_OnTaskAssigned(AbstractStaffController staff, ETasks task)
    {
        if (task == ETasks.PaperPlease)
        {
            IncrementProgress();
        }
    }

    #endregion
}
