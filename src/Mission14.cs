// Direct some fans towards the survey
public class Mission14 : AbstractMission
{
    protected override void Destroy()
    {
        BelmeZa.Messenger.RemoveListener("SurveyConducted", IncrementProgress);
    }

    /// <summary>
    /// Advances progress on each "SurveyConducted" message, only once the mission has started;
    /// Destroy unregisters it again.
    /// </summary>
    protected override void StartMission()
    {
        BelmeZa.Messenger.AddListener("SurveyConducted", IncrementProgress);
    }
}
