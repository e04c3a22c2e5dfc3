/*
 * Routes commands and reports between game systems through a singleton. Listeners register under
 * the command or report interface, each list holds weak references, and every broadcast walks a
 * fresh copy of the listeners still alive. Commands reach CDCore's own OnCommand before any
 * listener, which is how touch dispatch is switched on and off and how input is blocked. While
 * dispatch is on and input is not blocked, Update polls Unity touches every frame and reports each
 * touch's start, movement and end, with the point it hits in the world.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Sends commands and reports to the registered listeners (held weakly through CDCoreItem).
/// It also obeys three commands itself: TOUCH_DISPATCH_START (with the camera) starts turning
/// screen touches into TOUCH_START / TOUCH_UPDATE / TOUCH_END reports, TOUCH_DISPATCH_END stops
/// it, and INPUT_BLOCK (bool) holds the touch reports back.
/// </summary>
public class CDCore : MonoSingleton<CDCore>
{
    /// <summary>
    /// Only the typed Register overloads add to these lists, which is why the casts in the
    /// broadcast loops hold.
    /// </summary>
    private readonly List<CDCoreItem> mCommandListenerList = new List<CDCoreItem>();
    private readonly List<CDCoreItem> mReportListenerList = new List<CDCoreItem>();

    private Camera mTouchCamera;
    private bool mIsTouchDispatching;
    private bool mIsInputBlocked;
    /// <summary>
    /// Keyed by the touch's index in Input's list. One InputTouchItem is reused from TOUCH_START
    /// through TOUCH_END, so listeners receive the same object with its LastGroundPoint updated.
    /// </summary>
    private readonly Dictionary<int, InputTouchItem> mActiveTouches = new Dictionary<int, InputTouchItem>();

    public void Register(ICDCommandListener aListener)
    {
        Register(mCommandListenerList, aListener);
    }

    public void Register(ICDReportListener aListener)
    {
        Register(mReportListenerList, aListener);
    }

    public void Unregister(ICDCommandListener aListener)
    {
        Unregister(mCommandListenerList, aListener);
    }

    public void Unregister(ICDReportListener aListener)
    {
        Unregister(mReportListenerList, aListener);
    }

    public void BroadcastCommand(CDDispatchId aDispatchId, params object[] aParams)
    {
        var aDispatch = new CDDispatch(aDispatchId, CDDispatchType.COMMAND, aParams);
        // CDCore handles the command first, so listeners reacting to TOUCH_DISPATCH_END or
        // INPUT_BLOCK see the touch state already changed and the TOUCH_END reports already sent.
        OnCommand(aDispatch);

        foreach (object aListener in GetLiveListeners(mCommandListenerList))
        {
            ((ICDCommandListener) aListener).OnCommand(aDispatch);
        }
    }

    public void BroadcastReport(CDDispatchId aDispatchId, params object[] aParams)
    {
        var aDispatch = new CDDispatch(aDispatchId, CDDispatchType.REPORT, aParams);

        foreach (object aListener in GetLiveListeners(mReportListenerList))
        {
            ((ICDReportListener) aListener).OnReport(aDispatch);
        }
    }

    private static void Register(List<CDCoreItem> aList, object aListener)
    {
        // A null listener or one already registered is ignored, so registering twice still gives
        // one call per broadcast.
        if (aListener == null || IndexOf(aList, aListener) >= 0)
        {
            return;
        }

        // The weak reference does not keep the listener alive; a listener referenced only from
        // here is collected and then dropped by the next broadcast.
        aList.Add(new CDCoreItem(new WeakReference(aListener)));
    }

    private static void Unregister(List<CDCoreItem> aList, object aListener)
    {
        int aIndex = IndexOf(aList, aListener);
        if (aIndex >= 0)
        {
            aList.RemoveAt(aIndex);
        }
    }

    private static int IndexOf(List<CDCoreItem> aList, object aListener)
    {
        for (int i = 0; i < aList.Count; ++i)
        {
            if (ReferenceEquals(aList[i].listener.Target, aListener))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// A copy, so listeners may register or unregister while a dispatch runs; collected listeners
    /// are dropped on the way.
    /// </summary>
    private static List<object> GetLiveListeners(List<CDCoreItem> aList)
    {
        aList.RemoveAll(aItem => !aItem.listener.IsAlive);

        var aResult = new List<object>(aList.Count);
        foreach (CDCoreItem aItem in aList)
        {
            object aTarget = aItem.listener.Target;
            if (aTarget != null)
            {
                aResult.Add(aTarget);
            }
        }

        return aResult;
    }

    private void OnCommand(CDDispatch aDispatch)
    {
        switch (aDispatch.m_DispatchID)
        {
            case CDDispatchId.TOUCH_DISPATCH_START:
                // A missing or non-Camera parameter leaves the camera null. Every ground point
                // then falls back to the previous one, or to the origin for a new touch.
                mTouchCamera = aDispatch.m_Params.Length > 0 ? aDispatch.m_Params[0] as Camera : null;
                mIsTouchDispatching = true;
                break;
            case CDDispatchId.TOUCH_DISPATCH_END:
                EndActiveTouches();
                mIsTouchDispatching = false;
                mTouchCamera = null;
                break;
            case CDDispatchId.INPUT_BLOCK:
                // The parameter is unboxed as bool, so a value of another type throws; sending no
                // parameter unblocks input.
                mIsInputBlocked = aDispatch.m_Params.Length > 0 && (bool) aDispatch.m_Params[0];
                if (mIsInputBlocked)
                {
                    EndActiveTouches();
                }
                break;
        }
    }

    private void Update()
    {
        if (!mIsTouchDispatching || mIsInputBlocked)
        {
            return;
        }

        // The touch index stands for the touch id.
        int aCount = Input.touchCount;
        for (int i = 0; i < aCount; ++i)
        {
            Touch aTouch = Input.GetTouch(i);
            InputTouchItem aItem;
            bool aIsKnown = mActiveTouches.TryGetValue(i, out aItem);

            if (aTouch.phase == TouchPhase.Ended || aTouch.phase == TouchPhase.Canceled)
            {
                // A touch first seen when it is already ending was never added, so it produces no
                // reports at all.
                if (aIsKnown)
                {
                    aItem.LastGroundPoint = GetGroundPoint(aTouch.position, aItem.LastGroundPoint);
                    mActiveTouches.Remove(i);
                    BroadcastReport(CDDispatchId.TOUCH_END, aItem);
                }
                continue;
            }

            if (!aIsKnown)
            {
                aItem = new InputTouchItem(i);
                aItem.LastGroundPoint = GetGroundPoint(aTouch.position, Vector3.zero);
                mActiveTouches.Add(i, aItem);
                BroadcastReport(CDDispatchId.TOUCH_START, aItem);
                continue;
            }

            aItem.LastGroundPoint = GetGroundPoint(aTouch.position, aItem.LastGroundPoint);
            BroadcastReport(CDDispatchId.TOUCH_UPDATE, aItem);
        }

        // Touches that vanished without an Ended phase still end.
        var aGoneIdList = new List<int>();
        foreach (int aTouchId in mActiveTouches.Keys)
        {
            // Example: with touches at indexes 0 and 1 active and Input.touchCount dropping to 1,
            // index 1 is ended here this frame.
            if (aTouchId >= aCount)
            {
                aGoneIdList.Add(aTouchId);
            }
        }

        // Removal goes through a separate id list because the dictionary cannot change while its
        // keys are being enumerated.
        foreach (int aTouchId in aGoneIdList)
        {
            InputTouchItem aItem = mActiveTouches[aTouchId];
            mActiveTouches.Remove(aTouchId);
            BroadcastReport(CDDispatchId.TOUCH_END, aItem);
        }
    }

    private void EndActiveTouches()
    {
        var aItemList = new List<InputTouchItem>(mActiveTouches.Values);
        // The table is cleared before any report goes out, so a listener that reacts to TOUCH_END
        // with another command finds no touches left to end again.
        mActiveTouches.Clear();

        foreach (InputTouchItem aItem in aItemList)
        {
            BroadcastReport(CDDispatchId.TOUCH_END, aItem);
        }
    }

    /// <summary>
    /// The floor collider hit by the camera ray, else the ground plane (y = 0); aFallback when the
    /// ray meets neither.
    /// </summary>
    private Vector3 GetGroundPoint(Vector2 aScreenPosition, Vector3 aFallback)
    {
        if (mTouchCamera == null)
        {
            return aFallback;
        }

        Ray aRay = mTouchCamera.ScreenPointToRay(aScreenPosition);

        RaycastHit aHit;
        // With no distance or layer limit, the first collider of any kind along the ray wins. The
        // y = 0 plane is tried only when nothing is hit, and its Raycast fails when the ray is
        // parallel to it or points away.
        if (Physics.Raycast(aRay, out aHit))
        {
            return aHit.point;
        }

        var aPlane = new Plane(Vector3.up, 0.0f);
        float aEnter;
        if (aPlane.Raycast(aRay, out aEnter))
        {
            return aRay.GetPoint(aEnter);
        }

        return aFallback;
    }
}
