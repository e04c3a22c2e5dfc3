/*
 * Base for timed combat effects attached to a host actor. Activate sets IsActive and then runs the
 * subclass's OnActivate hook. Deactivate clears IsActive, fades any attached vfx and then runs
 * OnDeactivate. Kill does the same and also marks the effect complete. Refresh does nothing unless
 * a subclass overrides it.
 */
using UnityEngine;

public abstract class AbstractCombatEffect : MonoBehaviour
{
    public bool IsActive;
    public bool IsComplete { get; protected set; }
    public AbstractCombatActor Host;

    private ICombatEffectVfx mCombatEffectVfx;

    public virtual void Refresh(float aDeltaTime)
    {

    }

    public void Kill()
    {
        Deactivate();
        IsComplete = true;
    }

    public void Activate()
    {
        IsActive = true;
        OnActivate();
    }

    /// <summary>
    /// There is no check on IsActive here, so a repeated call fades again and runs OnDeactivate
    /// again.
    /// </summary>
    public void Deactivate()
    {
        IsActive = false;
        FadeCombatEffectVfx();
        OnDeactivate();
    }

    protected virtual void FadeCombatEffectVfx()
    {
        if (mCombatEffectVfx != null)
        {
            mCombatEffectVfx.Fade();
        }
    }

    public void SetVfx(ICombatEffectVfx aCombatEffectVfx)
    {
        mCombatEffectVfx = aCombatEffectVfx;
    }

    protected abstract void OnActivate();

    protected abstract void OnDeactivate();
}
