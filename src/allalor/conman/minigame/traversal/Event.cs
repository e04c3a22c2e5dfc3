namespace allalor.conman.minigame.traversal
{
    /// <summary>
    /// An event of the traversal minigame; its completion is what EventCompleteFeedback announces.
    /// </summary>
    public class Event
    {
    }
}
