/// <summary>
/// Kinds of wait a CallbackWatcher is reset for; the value is the number of steps to complete.
/// FIREANDFORGET waits for the one callback of a single started animation or move.
/// </summary>
public enum ECallbackWatcherType
{
    FIREANDFORGET = 1,
}
