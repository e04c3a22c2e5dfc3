// Serving - Dash
public class Mission10 : AbstractMission
{
    protected override void Destroy()
    {
        BelmeZa.Messenger.RemoveListener("MealServed", IncrementProgress);
    }

    /// <summary>
    /// Listens only after the base class starts the mission, which can wait for a convention
    /// launch.
    /// </summary>
    protected override void StartMission()
    {
        BelmeZa.Messenger.AddListener("MealServed", IncrementProgress);
    }
}
