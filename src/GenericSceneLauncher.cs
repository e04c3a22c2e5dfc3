/// <summary>
/// Concrete scene launcher whose Destroy step is an empty override.
/// </summary>
public class GenericSceneLauncher : AbstractSceneLauncher {

	protected override void Destroy() {

	}
}
