using UnityEngine.EventSystems;

/// <summary>
/// Its not compatible with this.transform.DOScale!
/// what happen is that, the hold and its slot, are split on to separated componenent.
/// To test, put a callback on the start of the Dragging method and add a call back on touch start
/// and prepare a list of position from input position and   this.transform.localPosition .
/// you'll see the difference.
/// </summary>
public interface IDraggableHandler : IEventSystemHandler
{
    /// <summary>
    /// Drag callbacks go begin, continue, end. The summary above warns that tweening this
    /// transform's scale conflicts with dragging, because hold and slot sit on separate components.
    /// </summary>
    void OnBeginDragging(PointerEventData aEventData);
    void OnContinueDragging(PointerEventData aEventData);
    void OnEndDragging(PointerEventData aEventData);
}
