/*
 * Fetches the shield effect for a given index from the combat VFX operator, parents it under this
 * object without keeping its world pose, and plays its in, out, activate and consume animations.
 */
using UnityEngine;

public class CombatDefenseTouchHandler : BelmeZa.UnityBehaviour {
    #region Members

    /// <summary>
    /// Radius in "meters" where selection can occur.
    /// </summary>
    public float SelectionRange;

    DefenseShieldVfx mShieldDefenseVfx;

    #endregion

    /// <summary>
    /// Must run before the other play methods, which all use the shield stored here.
    /// </summary>
    public void ShowShieldAnimation(int aIndex) {

        mShieldDefenseVfx = BelmeZa.MonoSingleton<CombatVfxOperator>.Instance.GetDefenseShieldVfxAtIndex(aIndex);
        mShieldDefenseVfx.transform.SetParent(transform, false);

        mShieldDefenseVfx.PlayInAnimation();
    }

    public void PlayMissAnimation() {
        mShieldDefenseVfx.PlayOutAnimation();
    }

    public void PlayActivateAnimation() {
        mShieldDefenseVfx.PlayActivateInAnimation();
    }

    public void PlayConsumeAnimation() {
        mShieldDefenseVfx.PlayActivateOutAnimation();
    }
}
