/*
 * Holds a listener through a WeakReference, so the item alone does not keep the listener alive.
 */
using System;
using UnityEngine;

public class CDCoreItem
{
    public WeakReference listener;

    public CDCoreItem(WeakReference a_Listener)
    {
        listener = a_Listener;
    }
}
