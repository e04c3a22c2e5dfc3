/*
 * Highlights a non-friendly actor as a target while a touch passes within SelectionRange during an
 * actor drag. It listens to touch reports from CDCore between Awake and OnDestroy, and the
 * Selected flag makes OnSelected and OnUnselected fire only when a touch enters or leaves the
 * range.
 */
using UnityEngine;

public class CombatDraggableActorReceiver : CombatActorComponent, ICDReportListener {
    #region Members

    /// <summary>
    /// Radius in "meters" where selection can occur.
    /// </summary>
    public float SelectionRange;

    /// <summary>
    /// Tracks range membership even when OnSelected's checks reject the highlight, so a drag that
    /// begins while the touch is already inside shows no highlight until the touch leaves and comes
    /// back.
    /// </summary>
    bool Selected = false;

    CombatDragOperator mCombatDragOperator;

    #endregion

    protected override void Awake() {
        base.Awake();

        RegisterEvents();

        mCombatDragOperator = BelmeZa.MonoSingleton<CombatDragOperator>.Instance;
    }

    protected void OnDestroy() {
        UnregisterEvents();
        base.OnDestroy();
    }

    #region Touch Report Management

    private void RegisterEvents() {
        BelmeZa.MonoSingleton<CDCore>.Instance.Register(this);
    }

    private void UnregisterEvents() {
        // Unregisters only while the singleton still exists.
        if (BelmeZa.MonoSingleton<CDCore>.IsInstantiated) {
            BelmeZa.MonoSingleton<CDCore>.Instance.Unregister(this);
        }
    }

    public void OnReport(CDDispatch aDispatch) {
        switch (aDispatch.m_DispatchID) {
            case CDDispatchId.TOUCH_UPDATE:
                InputTouchItem touchData = (InputTouchItem)aDispatch.m_Params[0];

                // Example: with range 1.5, a touch 1.2 away selects once, moving to 2.0 away
                // unselects once, and staying on one side sends nothing more.
                if (Vector3.Distance(transform.position, touchData.LastGroundPoint) <= SelectionRange) {
                    if (Selected == false) {
                        Selected = true;
                        OnSelected();
                    }
                }
                else {
                    if (Selected) {
                        Selected = false;
                        OnUnselected();
                    }
                }

                break;

            // Lifting the touch always removes a selection still in range.
            case CDDispatchId.TOUCH_END:
                if (Selected) {
                    Selected = false;
                    OnUnselected();
                }

                break;
            default:
                break;

        }
    }

    #endregion

    public void OnSelected() {
        if (IsEnabled == false) {
            return;
        }

        if (CombatActor.IsKnockedOut) {
            return;
        }

        if (CombatActor.Affiliation == ECombatAffiliation.Friendly) {
            return;
        }

        // Highlights only while at least one actor drag is active; OnUnselected has no such check,
        // so an existing highlight is removed either way.
        if (mCombatDragOperator.IsCombatActorDrag <= 0) {
            return;
        }

        CombatActor.ShowAsTargeted();
    }

    public void OnUnselected() {
        if (IsEnabled == false) {
            return;
        }

        if (CombatActor.IsKnockedOut) {
            return;
        }

        if (CombatActor.Affiliation == ECombatAffiliation.Friendly) {
            return;
        }

        CombatActor.ShowAsNotTargeted();
    }
}
