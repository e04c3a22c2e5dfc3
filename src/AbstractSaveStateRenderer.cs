/*
 * Typed save-slot renderer base: Refresh records the slot index first, then passes the concrete
 * save state to the subclass's RefreshContent.
 */
using BelmeZa;

public abstract class AbstractSaveStateRenderer<T> : AbstractSaveStateRenderer where T : AbstractSaveState
{
    protected abstract void RefreshContent(T aSaveState);

    public void Refresh(int aSaveStateIndex, T aSaveState)
    {
        mSaveStateIndex = aSaveStateIndex;
        RefreshContent(aSaveState);
    }
}
