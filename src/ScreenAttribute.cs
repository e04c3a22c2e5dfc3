/// <summary>
/// Attribute naming the preloader type for a screen, which may be null.
/// </summary>
public class ScreenAttribute : System.Attribute
{
	public readonly System.Type Preloader;

	public ScreenAttribute(System.Type aPreloader)
	{
		Preloader = aPreloader;
	}
}
