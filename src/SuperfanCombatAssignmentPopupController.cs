using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Combat assignment popup: superfans are put in the team slots by a tap on their list entry
/// (first free slot) or by dragging them onto a slot; a superfan dragged out of its slot and
/// dropped away from every slot leaves the team. Fight closes with Action, close with Cancel.
/// </summary>
[RequireComponent(typeof(SuperfanCombatAssignmentPopupView))]
public class SuperfanCombatAssignmentPopupController : BasePopupController
{
    private SuperfanCombatAssignmentPopupView View
    {
        get { return (SuperfanCombatAssignmentPopupView)mView; }
    }

    /// <summary>
    /// The superfan being dragged, from the list or out of a slot.
    /// </summary>
    private Superfan mDraggedSuperfan;

    private List<Superfan> mAssignedSuperfanList = new List<Superfan>();

    public SuperfanCombatAssignmentPopupData Data
    {
        get { return (SuperfanCombatAssignmentPopupData)PopupData; }
    }

    /// <summary>
    /// The team as it was when the fight button was pressed.
    /// </summary>
    public List<Superfan> AssignedSuperfanList
    {
        get { return mAssignedSuperfanList; }
    }

    #region Superfan list
    public void OnSuperfanPressed(Superfan aSuperfan)
    {
        ShowSuperfanInfo(aSuperfan);
    }

    public void OnSuperfanReleased(Superfan aSuperfan)
    {
        View.AssignAndSelectSuperfan(aSuperfan);
    }

    public void OnSuperfanBeginDragging(Superfan aSuperfan, PointerEventData aEventData)
    {
        BeginDragging(aSuperfan, aEventData);
    }

    public void OnSuperfanContinueDragging(Superfan aSuperfan, PointerEventData aEventData)
    {
        View.PlaceDraggedSuperfan(aEventData);
    }

    public void OnSuperfanEndDragging(Superfan aSuperfan, PointerEventData aEventData)
    {
        EndDragging(aEventData);
    }
    #endregion

    #region Team slots
    public void OnSuperfanSlotPressed(SuperfanSlot aSlot)
    {
        Superfan lSuperfan = View.GetAssignedSuperfan(aSlot);
        if (lSuperfan == null)
        {
            return;
        }
        View.SelectSuperfan(aSlot);
        ShowSuperfanInfo(lSuperfan);
    }

    /// <summary>
    /// Dragging takes the superfan out of its slot; an empty slot does not drag.
    /// </summary>
    public void OnSuperfanSlotBeginDragging(SuperfanSlot aSlot, PointerEventData aEventData)
    {
        Superfan lSuperfan = View.GetAssignedSuperfan(aSlot);
        if (lSuperfan == null)
        {
            return;
        }
        View.UnassignSuperfan(aSlot);
        View.UnselectSuperfan();
        BeginDragging(lSuperfan, aEventData);
    }

    public void OnSuperfanSlotContinueDragging(SuperfanSlot aSlot, PointerEventData aEventData)
    {
        View.PlaceDraggedSuperfan(aEventData);
    }

    public void OnSuperfanSlotEndDragging(SuperfanSlot aSlot, PointerEventData aEventData)
    {
        EndDragging(aEventData);
    }
    #endregion

    public void OnEnemyPressed(EnemySlot aSlot)
    {
        View.UnselectSuperfan();
        View.SelectEnemy(aSlot);
        View.SuperfanInfoPanel.Show(null, 0);
        View.EnemyInfoPanel.gameObject.SetActive(true);
    }

    public void OnCloseButtonPressed()
    {
        ClosePopup(EPopupResponse.Cancel);
    }

    public void OnStartButtonPressed()
    {
        mAssignedSuperfanList = View.AssignedSuperfanList;
        ClosePopup(EPopupResponse.Action);
    }

    /// <summary>
    /// A locked superfan shows rank 0, an unlocked one Rank + 1.
    /// </summary>
    private void ShowSuperfanInfo(Superfan aSuperfan)
    {
        View.UnselectEnemy();
        View.EnemyInfoPanel.gameObject.SetActive(false);
        int lRank = aSuperfan == null || !aSuperfan.Progression.IsUnlocked ? 0 : aSuperfan.Progression.Rank + 1;
        View.SuperfanInfoPanel.Show(aSuperfan, lRank);
    }

    private void BeginDragging(Superfan aSuperfan, PointerEventData aEventData)
    {
        mDraggedSuperfan = aSuperfan;
        View.ShowDraggedSuperfan(aSuperfan, aEventData);
    }

    /// <summary>
    /// The superfan goes to the slot nearest to the release point within MaxSlotDropDistance
    /// (screen pixels); released farther from every slot it is not assigned.
    /// </summary>
    private void EndDragging(PointerEventData aEventData)
    {
        if (!View.IsDraggingSuperfan)
        {
            return;
        }

        Superfan lSuperfan = mDraggedSuperfan;
        mDraggedSuperfan = null;
        View.HideDraggedSuperfan();
        View.HoverOutSuperfanSlot();

        SuperfanSlot lTargetSlot = GetDropSlot(aEventData.position);
        if (lTargetSlot != null)
        {
            View.AssignAndSelectSuperfan(lSuperfan, lTargetSlot);
        }
    }

    private SuperfanSlot GetDropSlot(Vector2 aScreenPosition)
    {
        Camera lCamera = View.m_ScreenCanvas.worldCamera;
        SuperfanSlot lNearestSlot = null;
        float lNearestDistance = View.MaxSlotDropDistance;
        foreach (SuperfanSlot lSlot in View.SuperfanSlotList)
        {
            Vector2 lSlotPosition = RectTransformUtility.WorldToScreenPoint(lCamera, lSlot.transform.position);
            float lDistance = Vector2.Distance(lSlotPosition, aScreenPosition);
            if (lDistance <= lNearestDistance)
            {
                lNearestDistance = lDistance;
                lNearestSlot = lSlot;
            }
        }
        return lNearestSlot;
    }
}
