using System;

/// <summary>
/// Raises an event held in a delegate field only when someone listens, so callers need no null check.
/// </summary>
public static class ActionExtension
{
    public static void Raise(this Action aAction)
    {
        if (aAction != null)
        {
            aAction();
        }
    }

    public static void Raise<T>(this Action<T> aAction, T aArg)
    {
        if (aAction != null)
        {
            aAction(aArg);
        }
    }
}
