using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An orb shown on the combat board for MaximumDuration seconds of combat time: a tap collects it
/// (once) and hands it to the collection callback; an orb not collected in time is missed.
/// </summary>
public abstract class AbstractCombatOrb : MonoBehaviour, IPointerDownHandler
{
    private const string CollectAnimationName = "Collect";
    private const string IdleAnimationName = "Idle";

    public ECombatOrbType CombatOrbType;

    /// <summary>
    /// Power meter points, or the healing percentage of a healing orb.
    /// </summary>
    public int Value;

    public float MaximumDuration;

    /// <summary>
    /// Optional; plays the "Collect" state when collected and "Idle" when reset.
    /// </summary>
    public Animator Animator;

    private Action<AbstractCombatOrb> mCollectionCallback;
    private float mElapsedDuration;

    public bool IsCollected { get; private set; }

    public bool IsCollectionMissed
    {
        get { return !IsCollected && mElapsedDuration >= MaximumDuration; }
    }

    public void SetCollectionCallback(Action<AbstractCombatOrb> aCallback)
    {
        mCollectionCallback = aCallback;
    }

    /// <summary>
    /// Makes a pooled orb ready to be shown again.
    /// </summary>
    public void Reset()
    {
        IsCollected = false;
        mElapsedDuration = 0.0f;

        if (Animator != null)
        {
            Animator.Play(IdleAnimationName);
        }
    }

    public void UpdateElapsedDuration()
    {
        if (IsCollected)
        {
            return;
        }

        mElapsedDuration += MonoSingleton<CombatTimeOperator>.Instance.DeltaTime;
    }

    public void OnPointerDown(PointerEventData aEventData)
    {
        Collect();
    }

    /// <summary>
    /// Ignored once collected or missed.
    /// </summary>
    public void Collect()
    {
        if (IsCollected || IsCollectionMissed)
        {
            return;
        }

        IsCollected = true;

        if (mCollectionCallback != null)
        {
            mCollectionCallback(this);
        }
    }

    public void PlayCollectAnimation()
    {
        if (Animator != null)
        {
            Animator.Play(CollectAnimationName);
        }
    }
}
