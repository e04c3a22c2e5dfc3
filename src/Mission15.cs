// Talk to the 2 bros in the back and let them take pictures
public class Mission15 : AbstractMission
{
    protected override void Destroy()
    {
        BelmeZa.Messenger.RemoveListener("SuperfanPictureTaken", IncrementProgress);
    }

    /// <summary>
    /// Adds one progress per SuperfanPictureTaken message.
    /// </summary>
    protected override void StartMission()
    {
        BelmeZa.Messenger.AddListener("SuperfanPictureTaken", IncrementProgress);
    }
}
