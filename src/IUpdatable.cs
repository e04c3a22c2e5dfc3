/// <summary>
/// Determines if an object is updatable per methods request.
/// </summary>
public interface IUpdatable
{
    /// <summary>
    /// Update the current object.
    /// </summary>
    void OnUpdate();
}
