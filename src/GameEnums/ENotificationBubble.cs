namespace GameEnums
{
    /// <summary>
    /// The kinds of bubble floating over a convention object: a reward to collect, or the call to
    /// start Wray's fever-mode party.
    /// </summary>
    public enum ENotificationBubble : byte
    {
        Gift,
        FeverModeNotification
    }
}
