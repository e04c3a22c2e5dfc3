/// <summary>
/// Counts each FanAppeared event from the crowd as progress, from mission start until destruction.
/// </summary>
public class Mission13 : AbstractMission
{
    protected override void Destroy()
    {
        CrowdComponent.Instance.FanAppeared -= IncrementProgress;
    }

    protected override void StartMission()
    {
        CrowdComponent.Instance.FanAppeared += IncrementProgress;
    }
}
