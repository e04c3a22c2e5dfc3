/*
 * Tracks one combat actor's power ability: which skill it uses and whether that ability is
 * currently activated. FindPowerAbility resolves the skill from the superfan template for friendly
 * actors or from the enemy template otherwise, and it needs CombatActor, which is cached in Awake.
 * ActivatePowerAbility sets the flag only when the actor is eligible and then raises
 * PowerAbilityActivated. Consuming or cancelling the ability clears the flag and raises
 * PowerAbilityDeactivated, and CombatTeamMember listens to both events.
 */
using com.garrarel.conman.combat.skill.type;
using com.garrarel.conman.enemy.type;
using com.garrarel.conman.inventory.superfan.type;

using System;


public class CombatPowerAbilityController : CombatActorComponent
{
	public bool IsPowerAbilityActivated;

	public CombatSkill PowerAbilitySkill;

	public event Action PowerAbilityActivated;

	public event Action PowerAbilityDeactivated;


	protected new void OnDestroy()
	{
		if (PowerAbilityActivated != null) {
			PowerAbilityActivated = null;
		}

		if (PowerAbilityDeactivated != null) {
			PowerAbilityDeactivated = null;
		}

		base.OnDestroy();
	}


	/// <summary>
	/// Eligible only while not knocked out, not already activated, and in FillingSpeedBar,
	/// WaitingForInput or ReadyToAttack; Attacking and every other stage reject activation.
	/// </summary>
	public bool IsEligibleForPowerAbility
	{
		get {
			if (CombatActor.IsKnockedOut) {
				return false;
			}

			if (IsPowerAbilityActivated) {
				return false;
			}

			switch (CombatActor.CurrentFlowStage) {
				case ECombatTeamMemberFlowStage.FillingSpeedBar:
				case ECombatTeamMemberFlowStage.WaitingForInput:
				case ECombatTeamMemberFlowStage.ReadyToAttack:
					return true;
				default:
					return false;
			}
		}
	}


	public void FindPowerAbility()
	{
		// The casts expect friendly actors to be PlayerCombatActor and all others
		// EnemyCombatActor; any other type throws InvalidCastException.
		if (CombatActor.Affiliation == ECombatAffiliation.Friendly) {
			var superfandTemplate =
				SuperfanModule.Instance.GetSuperfanTemplate(((PlayerCombatActor) CombatActor).SuperfanId);
			PowerAbilitySkill = TemplateManager.Instance.GetTemplate<CombatSkill>(superfandTemplate.combatSkill);
		} else {
			EEnemy enemyId = ((EnemyCombatActor) CombatActor).EnemyId;
			Enemy enemyTemplate = ResourceModule.Instance.Enemy.GetEnemyTemplate(enemyId);
			PowerAbilitySkill = TemplateManager.Instance.GetTemplate<CombatSkill>(enemyTemplate.combatSkill);
		}
	}


	public bool ActivatePowerAbility()
	{
		if (!IsEligibleForPowerAbility) {
			return false;
		}

		IsPowerAbilityActivated = true;

		if (PowerAbilityActivated != null) {
			PowerAbilityActivated();
		}

		return true;
	}


	public void ConsumePowerAbility()
	{
		IsPowerAbilityActivated = false;

		if (PowerAbilityDeactivated != null) {
			PowerAbilityDeactivated();
		}
	}


	public void CancelsPowerAbility()
	{
		IsPowerAbilityActivated = false;

		if (PowerAbilityDeactivated != null) {
			PowerAbilityDeactivated();
		}
	}
}
