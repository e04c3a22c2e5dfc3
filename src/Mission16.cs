/// <summary>
/// Counts each "CritterSquashed" messenger broadcast as progress, from mission start until the
/// object is destroyed.
/// </summary>
public class Mission16 : AbstractMission
{
    protected override void Destroy()
    {
        BelmeZa.Messenger.RemoveListener("CritterSquashed", IncrementProgress);
    }

    protected override void StartMission()
    {
        BelmeZa.Messenger.AddListener("CritterSquashed", IncrementProgress);
    }
}
