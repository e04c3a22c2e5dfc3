/*
 * Collectible task that calls IncrementProgress each time the MissionCompleted message is
 * broadcast, subscribing that method directly as the handler.
 */
using BelmeZa;

public class CollectibleTask5 : AbstractCollectibleTask
{
    public override ECollectibleTask Type
    {
        get { return ECollectibleTask.CompleteMission; }
    }

    protected override void AddListener()
    {
        Messenger.AddListener("MissionCompleted", IncrementProgress);
    }

    protected override void RemoveListener()
    {
        Messenger.RemoveListener("MissionCompleted", IncrementProgress);
    }
}
