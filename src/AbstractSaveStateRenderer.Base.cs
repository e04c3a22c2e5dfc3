/*
 * Base for save-state views: subclasses call RaiseSaveStateSelected to report mSaveStateIndex to
 * listeners, and OnDestroy runs their Destroy before the base teardown.
 */
using System;
using BelmeZa;

public abstract class AbstractSaveStateRenderer : UnityBehaviour
{
    protected int mSaveStateIndex;

    protected abstract void Destroy();

    public event Action<int> SaveStateSelected;

    protected void OnDestroy()
    {
        Destroy();
        base.OnDestroy();
    }

    protected void RaiseSaveStateSelected()
    {
        // With no subscribers the event is null, so invoking it unchecked would throw.
        if (SaveStateSelected != null)
        {
            SaveStateSelected(mSaveStateIndex);
        }
    }
}
