/*
 * Turns Unity drag events on a player actor into a target command: beginning a drag starts the
 * actor's drag state and the operator's line, dragging moves the line, and releasing over an actor
 * of another affiliation issues the command.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CombatDraggableActor : CombatActorComponent, IDragHandler, IBeginDragHandler, IEndDragHandler {

    #region Members

    private CombatDragOperator mCombatDragOperator;

    #endregion

    /// <summary>
    /// The operator is cached once, so it must already exist when this component wakes.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        mCombatDragOperator = BelmeZa.MonoSingleton<CombatDragOperator>.Instance;
    }

    #region IDrag Management

    public void OnBeginDrag(PointerEventData aPointerEventData) {
        if (IsEnabled == false) {
            return;
        }

        if (CombatActor.IsEligibleForCommand) {
            CombatActor.StartDragging();

            mCombatDragOperator.StartPlayerDrag(CombatActor);
        }
    }

    public void OnDrag(PointerEventData aPointerEventData) {
        if (IsEnabled == false) {
            return;
        }

        mCombatDragOperator.UpdateDragLine(aPointerEventData);
    }

    public void OnEndDrag(PointerEventData aPointerEventData) {
        if (IsEnabled == false) {
            return;
        }

        // The line is cleared before any outcome check, so every release hides it.
        mCombatDragOperator.ClearTargetLine();

        if (CombatActor.IsEligibleForCommand == false) {
            CombatActor.EndDragging();
            return;
        }

        GameObject pointerRaycastGameObject = aPointerEventData.pointerCurrentRaycast.gameObject;
        // Releasing over the dragged actor itself cancels the drag.
        if (pointerRaycastGameObject == gameObject) {
            CombatActor.EndDragging();
            return;
        }

        // The raycast object is null when released over nothing; on the command path
        // ReceiveTargetCommand takes the place of EndDragging, after the receiver's targeted
        // highlight is dropped.
        CombatTeamMember draggableActorReceiver = pointerRaycastGameObject != null ? pointerRaycastGameObject.GetComponent<CombatTeamMember>() : null;
        if (draggableActorReceiver != null && draggableActorReceiver.Affiliation != CombatActor.Affiliation) {
            draggableActorReceiver.ShowAsNotTargeted();

            CombatActor.ReceiveTargetCommand(draggableActorReceiver);
        }
        else {
            CombatActor.EndDragging();
        }
    }

    #endregion
}
