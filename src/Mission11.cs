// Clean - Riley
public class Mission11 : AbstractMission
{
    protected override void Destroy()
    {
        BelmeZa.Messenger.RemoveListener("GarbageBinEmptied", IncrementProgress);
    }

    /// <summary>
    /// Subscription begins when StartMission runs; Destroy removes the same "GarbageBinEmptied"
    /// listener when the object goes away.
    /// </summary>
    protected override void StartMission()
    {
        BelmeZa.Messenger.AddListener("GarbageBinEmptied", IncrementProgress);
    }
}
