/// <summary>
/// Concrete screen launcher whose Destroy step is an empty override.
/// </summary>
public class GenericScreenLauncher : AbstractScreenLauncher
{
	protected override void Destroy()
	{
		
	}
}
