/// <summary>
/// Define something that have a quantity.
/// </summary>
/// <typeparam name="T">The type of the quantity value.</typeparam>
public interface IQuantifiable<T>
{

    /// <summary>
    /// The returned quantity value.
    /// </summary>
    T Quantity { get; }
}
