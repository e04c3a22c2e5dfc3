using System;

/// <summary>
/// Defines a <see cref="MonoBehaviour"/> that can be registered in <see cref="ComponentRegistry"/>.
/// </summary>
public interface IRegisteredComponent
{
    /// <summary>
    /// Get the object type of the component.
    /// </summary>
    /// <returns>Base class type of the registered component.</returns>
    System.Type GetRegisteredComponentBaseClassType();
}
