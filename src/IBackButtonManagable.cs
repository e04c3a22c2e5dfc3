/// <summary>
/// Return false to let the back button fall through when this instance ignores it.
/// </summary>
public interface IBackButtonManagable
{
    /// <summary>
    /// Execute the back button.
    /// </summary>
    /// <returns>true, when the Back button could be executed; false it has been ignored.</returns>
    bool ExecuteBackButton();
}
