/// <summary>
/// Defines the behavior of a delta time provider.
/// </summary>
public interface IDeltaTimeProvider
{
    /// <summary>
    /// The delta time being provided.
    /// </summary>
    float DeltaTime { get; }
}
