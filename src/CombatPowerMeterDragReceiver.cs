using UnityEngine;

/// <summary>
/// On a player actor: shows SelectedEffect while a power meter drag hovers over an actor that can
/// take the power ability.
/// </summary>
public class CombatPowerMeterDragReceiver : CombatActorComponent
{
    public GameObject SelectedEffect;

    public void OnPointerEnter()
    {
        if (!IsEnabled || CombatActor == null || CombatActor.IsKnockedOut)
        {
            return;
        }

        var aPowerAbilityController = GetComponent<CombatPowerAbilityController>();
        if (aPowerAbilityController == null || !aPowerAbilityController.IsEligibleForPowerAbility)
        {
            return;
        }

        SetSelectedEffectActive(true);
    }

    public void OnPointerExit()
    {
        SetSelectedEffectActive(false);
    }

    public void ShutdownSelectedEffect()
    {
        SetSelectedEffectActive(false);
    }

    private void SetSelectedEffectActive(bool aIsActive)
    {
        if (SelectedEffect != null)
        {
            SelectedEffect.SetActive(aIsActive);
        }
    }
}
