// Stand-in for the UniRate rating-prompt plugin: not its code; written from what the game's scripts call.

/// <summary>
/// Asks the player to rate the game after enough significant events. Here it only counts the
/// events; no prompt is ever shown (there is no store).
/// </summary>
public class UniRate
{
    private static UniRate s_Instance;

    public static UniRate Instance
    {
        get { return s_Instance ?? (s_Instance = new UniRate()); }
    }

    /// <summary>When on, the real plugin shows its prompt on every check (for testing its look).</summary>
    public bool previewMode;

    public int eventCount { get; private set; }

    /// <param name="autoPrompt">Whether the prompt may show now; there is none here.</param>
    public void LogEvent(bool autoPrompt)
    {
        eventCount++;
    }
}
