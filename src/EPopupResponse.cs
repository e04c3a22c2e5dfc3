/// <summary>
/// Differentiate the type of screen initialization.
/// </summary>
public enum EPopupResponse : byte
{
    /// <summary>
    /// Nothing is selected.
    /// </summary>
    None = 0,

    /// <summary>
    /// Indicate the screen is closed.
    /// </summary>
    Close,

    /// <summary>
    /// Indicate the screen is not anymore pop up but is visible.
    /// </summary>
    Okay,

    /// <summary>
    /// The popup has been cancelled.
    /// </summary>
    Cancel,

    // Answers the popup controllers give and their callers test for.
    Accept,
    Secondary,
    Positive,
    Negative,
    Confirm,
    Back,
    Quit,
    Auto,
    Action,
    UseLocalSave,
    CheckCloud,
}
