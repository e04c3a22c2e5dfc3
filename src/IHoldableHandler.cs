using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The interface to detect Hold events.
/// </summary>
public interface IHoldableHandler : IEventSystemHandler
{
    /// <summary>
    /// Called when a pointer is held.
    /// </summary>
    void OnHold(PointerEventData aData);
}
