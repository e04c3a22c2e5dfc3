using BelmeZa;

/// <summary>
/// Boot step on the launched modules: the server clock starts from the game status.
/// </summary>
public partial class ApplicationManager
{
    partial void InitializeServerTime(ref bool aIsStarted)
    {
        aIsStarted = true;
        MonoSingleton<TimeModule>.Instance.InitializeServerTime();
    }
}
