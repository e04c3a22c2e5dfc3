/// <summary>
/// Settings of the application build.
/// </summary>
public static class ConmanApplication
{
	/// <summary>
	/// The kind of release this build is.
	/// </summary>
	public static readonly EReleaseType RELEASE_TYPE = EReleaseType.Standard;
}
