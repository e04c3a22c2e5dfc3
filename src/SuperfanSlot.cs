using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One team position of the combat assignment popup: the assigned superfan's icon is placed under
/// FaceIconContainer by the popup, the empty-state visuals switch while a dragged superfan hovers
/// it, and a tap or a drag started on it is reported to the popup.
/// </summary>
public class SuperfanSlot : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject FaceIconContainer;
    public GameObject NormalEmptyState;
    public GameObject HoveredEmptyState;
    public GameObject SelectionHightlight;

    public event Action<SuperfanSlot> Pressed;
    public event Action<SuperfanSlot, PointerEventData> BeginDragging;
    public event Action<SuperfanSlot, PointerEventData> ContinueDragging;
    public event Action<SuperfanSlot, PointerEventData> EndDragging;

    private bool mIsDragging;

    /// <summary>
    /// The release that ends a drag is not a tap (the click comes before the end of the drag).
    /// </summary>
    public void OnPointerClick(PointerEventData aEventData)
    {
        if (mIsDragging)
            return;
        if (Pressed != null)
            Pressed(this);
    }

    public void OnBeginDrag(PointerEventData aEventData)
    {
        mIsDragging = true;
        if (BeginDragging != null)
            BeginDragging(this, aEventData);
    }

    public void OnDrag(PointerEventData aEventData)
    {
        if (ContinueDragging != null)
            ContinueDragging(this, aEventData);
    }

    public void OnEndDrag(PointerEventData aEventData)
    {
        mIsDragging = false;
        if (EndDragging != null)
            EndDragging(this, aEventData);
    }
}
