/// <summary>
/// Attribute pairing a scene name with a preloader type that may be null.
/// </summary>
public class SceneAttribute : System.Attribute
{
	public readonly string SceneName;
	public readonly System.Type Preloader;

	public SceneAttribute(string aSceneName, System.Type aPreloader)
	{
		SceneName = aSceneName;
		Preloader = aPreloader;
	}
}
