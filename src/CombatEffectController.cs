/*
 * Keeps combat effects as components on a shared container object. Each refresh ticks every
 * effect, then destroys and removes the completed ones. Killing signals each effect but leaves
 * removal to a later refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatEffectController : CombatActorComponent
{
    private readonly List<AbstractCombatEffect> mEffects = new List<AbstractCombatEffect> (2);

    public void RefreshEffects (float aDeltaTime)
    {
        mEffects.ForEach (x => {
            x.Refresh (aDeltaTime);
        });

        // Removal runs after the whole tick pass, so an effect that completes this tick is still
        // refreshed once before it is destroyed.
        mEffects.RemoveAll (x => {
            if (!x.IsComplete) return false;
            Destroy (x);
            return true;
        });
    }

    public void KillEffects ()
    {
        mEffects.ForEach (x => {
            x.Kill ();
        });
    }

    public T AddEffect<T> () where T : AbstractCombatEffect
    {
        // EffectContainer must be assigned before any effect is added.
        var newEffect = (EffectContainer.AddComponent<T>());
        newEffect.Host = CombatActor;
        mEffects.Add (newEffect);
        return newEffect;
    }

    public GameObject EffectContainer;
}
