// Protect - Riley - troublemaker
public class Mission12 : AbstractMission
{
    protected override void Destroy()
    {
        BelmeZa.Messenger.RemoveListener("TroublemakerCaught", IncrementProgress);
    }

    /// <summary>
    /// Each "TroublemakerCaught" broadcast advances progress through IncrementProgress, from
    /// mission start until Destroy removes the listener.
    /// </summary>
    protected override void StartMission()
    {
        BelmeZa.Messenger.AddListener("TroublemakerCaught", IncrementProgress);
    }
}
