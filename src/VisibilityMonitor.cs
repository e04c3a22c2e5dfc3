using System;
using UnityEngine;

/// <summary>
/// Put on the object that holds a character's renderer: relays the engine's became-visible and
/// became-invisible messages (any camera) as events, so the character can react when it comes
/// into view.
/// </summary>
public class VisibilityMonitor : MonoBehaviour
{
    public event Action BecameVisible;
    public event Action BecameInvisible;

    public bool IsVisible { get; private set; }

    private void OnBecameVisible()
    {
        IsVisible = true;
        if (BecameVisible != null)
        {
            BecameVisible();
        }
    }

    private void OnBecameInvisible()
    {
        IsVisible = false;
        if (BecameInvisible != null)
        {
            BecameInvisible();
        }
    }

    private void OnDestroy()
    {
        BecameVisible = null;
        BecameInvisible = null;
    }
}
