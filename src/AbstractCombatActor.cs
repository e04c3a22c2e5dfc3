/*
 * Gives every combat actor a unique id, a set of state flags and helpers that tween it to a local
 * position. The id is taken from CombatModule in Awake. The states are bit flags that can be
 * tested, replaced, added or cleared. Each MoveTo overload ends in one of two core versions. Both
 * stop any running tween on the transform before starting a new local move, and then report
 * completion either through a plain callback or through a CallbackWatcher step.
 */
using DG.Tweening;
using BelmeZa;
using UnityEngine;

public abstract class AbstractCombatActor : UnityBehaviour
{
    public int UniqueId;

    [BitMask]
    public ECombatActorState CurrentStates;

    public ICombatActorHandler Handler
    {
        get;
        set;
    }

    public abstract ECombatAffiliation Affiliation
    {
        get;
    }

    /// <summary>
    /// Subclasses that override Awake must call this base version, or the actor keeps the default
    /// id of 0.
    /// </summary>
    protected virtual void Awake()
    {
        UniqueId = CombatModule.Instance.GetNextCombatObjectId();
    }

    /// <summary>
    /// Returns true if any bit of the mask is set, so IsState(A | B) is true when only A is
    /// present.
    /// </summary>
    public bool IsState(ECombatActorState aState)
    {
        return (CurrentStates & aState) != 0;
    }
    /// <summary>
    /// Replaces every flag at once, unlike AddState and RemoveState, which change only the given
    /// bits.
    /// </summary>
    public void SetState(ECombatActorState aStates)
    {
        CurrentStates = aStates;
    }
    public void AddState(ECombatActorState aStates)
    {
        CurrentStates |= aStates;
    }
    public void RemoveState(ECombatActorState aStates)
    {
        CurrentStates &= ~aStates;
    }

    public void MoveToDefaultPosition(float aDuration, TweenCallback aCompleteCallback = null)
    {
        MoveTo(Vector3.zero, aDuration, aCompleteCallback);
    }
    public void MoveToDefaultPosition(float aDuration, CallbackWatcher aCallbackWatcher)
    {
        MoveTo(Vector3.zero, aDuration, aCallbackWatcher);
    }

    public void MoveTo(Vector3 aPosition, float aDuration, TweenCallback aCompleteCallback = null)
    {
        MoveTo(aPosition, aDuration, Ease.OutQuad, aCompleteCallback);
    }
    public void MoveTo(Vector3 aPosition, float aDuration, Ease aEase, TweenCallback aCompleteCallback = null)
    {
        // Killing tweens on the transform first means a new move replaces the one in progress, and
        // the killed tween's OnComplete does not run.
        DOTween.Kill(transform);
        var tween = transform.DOLocalMove(aPosition, aDuration);
        tween.SetEase(aEase);

        if (aCompleteCallback != null)
        {
            tween.OnComplete(aCompleteCallback);
        }
    }
    public void MoveTo(Vector3 aPosition, float aDuration, CallbackWatcher aCallbackWatcher)
    {
        MoveTo(aPosition, aDuration, Ease.OutQuad, aCallbackWatcher);
    }
    public void MoveTo(Vector3 aPosition, float aDuration, Ease aEase, CallbackWatcher aCallbackWatcher)
    {
        DOTween.Kill(transform);
        var tween = transform.DOLocalMove(aPosition, aDuration);
        tween.SetEase(aEase);
        // The watcher is used without a null check, so this overload needs a real watcher; callers
        // pass a null callback to the other overload instead.
        tween.OnComplete(aCallbackWatcher.CompleteStep);
    }
}
