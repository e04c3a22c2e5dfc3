/*
 * Drives an enemy fighter that acts without player input. When its speed bar fills, it goes
 * straight to ReadyToAttack and queues a basic attack against a random living member of the player
 * team. FromData reads EnemyId before the shared setup so that PrepareVisual can pick the skin,
 * then sets melee or ranged from the enemy template. Hit and knock-out feedback add sound effects
 * and voice-overs chosen by enemy family, and a target marker is shown or hidden when the enemy is
 * selected as a target.
 */
using com.garrarel.conman.enemy.type;

using DG.Tweening;

using UnityEngine;

public class EnemyCombatActor : CombatTeamMember
{
	public EEnemy EnemyId;

	public CombatActorBaseVfx TargetVisual;


	/// <summary>
	/// Hides the target marker through ApplicationManager's DelayCall with a delay argument of 1.
	/// </summary>
	protected void Start() => ApplicationManager.Instance.DelayCall(ShowAsNotTargeted, 1);


	public override ECombatAffiliation Affiliation => ECombatAffiliation.Enemy;


	public override void FromData(int aIndex, CombatActorData aCombatActorData)
	{
		// Needs EnemyCombatActorData; EnemyId must be set before base.FromData because
		// PrepareVisual reads it for the skin.
		EnemyId = ((EnemyCombatActorData) aCombatActorData).EnemyId;

		base.FromData(aIndex, aCombatActorData);

		var enemyTemplate = ResourceModule.Instance.Enemy.GetEnemyTemplate(EnemyId);

		// The template's ranged flag chooses the attack type, and IsRanged mirrors that choice.
		mAttackController.AttackType = !enemyTemplate.ranged ? EAttackType.Melee : EAttackType.Ranged;

		IsRanged = (mAttackController.AttackType == EAttackType.Ranged);
	}


	protected override void PrepareVisual()
	{
		AnimationController.SetSkin(EnemyId);
	}


	protected override void OnSpeedBarFilled()
	{
		// Enemy never waits for an input, it instantly targets someone
		ChangeFlowStage(ECombatTeamMemberFlowStage.ReadyToAttack);

		CombatTeamMember targetCombatActor = Handler.PlayerTeam.GetRandomAliveMember();
		ReceiveTargetCommand(targetCombatActor);
	}


	public override void ReceiveTargetCommand(CombatTeamMember aTargetCombatTeamMember) => QueueBasicAttack(aTargetCombatTeamMember);


	/// <summary>
	/// Builds skill data for the basic attack skill against a random living player-team member and
	/// adds it to ActionList for the action phase.
	/// </summary>
	void QueueBasicAttack(CombatTeamMember aAttackTarget)
	{
		CombatTeamMember playerTargetCombatActor = Handler.PlayerTeam.GetRandomAliveMember();
		AbstractCombatActionData actionData = CombatSkillFactory.CreateSkillData(this, mAttackController.BasicAttackSkill, playerTargetCombatActor);

		ActionList.Add(actionData);
	}


	protected override void PlayHitFxWithRandom(ECombatVfx aCombatVfx)
	{
		base.PlayHitFxWithRandom(aCombatVfx);

		ConManAudioManager.Instance.PlaySFX("sfx_battle_superfanAttack");
		ConManAudioManager.Instance.PlayVoiceOver(GetHitVoiceOver(EnemyId));
	}


	/// <summary>
	/// Replaces the base KO chain with a looping die animation whose done callback hides the
	/// renderer, plays the defeat sound and voice-overs, and hides the target marker.
	/// </summary>
	protected override void KnockOut()
	{
		AddState(ECombatActorState.KnockedOut);

		AnimationController.PlayAnimation(CombatAnimationLookup.FightDie, loops: -1, doneCallback: OnDieAnimationDone);

		ConManAudioManager.Instance.PlaySFX("sfx_battle_AlienDefeated");
		ConManAudioManager.Instance.PlayVoiceOver("wray_combat_alien_knocked_out");
		ConManAudioManager.Instance.PlayVoiceOver(GetKnockoutVoiceOver(EnemyId));

		mSpeedController.HideSpeedBar();

		ShowAsNotTargeted();
	}


	void OnDieAnimationDone() => AnimationController.HideRenderer();


	public override string ToString() => $"[{nameof(EnemyCombatActor)} {nameof(Index)}={Index}]";


	public override void ShowAsTargeted()
	{
		TargetVisual.gameObject.SetActive(true);
		TargetVisual.PlayTargetAnimation();
	}


	public override void ShowAsNotTargeted()
	{
		TargetVisual.gameObject.SetActive(false);
	}


	/// <summary>
	/// Maps the three variants of each enemy family to one hit voice-over; an id not listed here
	/// leaves string.Empty.
	/// </summary>
	string GetHitVoiceOver(EEnemy aEnemyId)
	{
		string voiceOver = string.Empty;

		switch (aEnemyId) {
			case EEnemy.Capuli:
			case EEnemy.CapuliMarksman:
			case EEnemy.CapuliAssassin:
				voiceOver = "capuli_get_hit";
				break;
			case EEnemy.Corpolian:
			case EEnemy.CorpolianVanguard:
			case EEnemy.CorpolianElite:
				voiceOver = "corpolian_get_hit";
				break;
			case EEnemy.Odran:
			case EEnemy.OdranPrime:
			case EEnemy.OdranBoothsEater:
				voiceOver = "odran_get_hit";
				break;
			case EEnemy.Teripian:
			case EEnemy.TeripianSpaceWarlock:
			case EEnemy.TeripianSpaceMage:
				voiceOver = "terapian_get_hit";
				break;
		}

		return voiceOver;
	}


	/// <summary>
	/// Uses the same family grouping as the hit lookup, returning the family's knock-out
	/// voice-over, or string.Empty for any other id.
	/// </summary>
	string GetKnockoutVoiceOver(EEnemy aEnemyId)
	{
		string voiceOver = string.Empty;

		switch (aEnemyId) {
			case EEnemy.Capuli:
			case EEnemy.CapuliMarksman:
			case EEnemy.CapuliAssassin:
				voiceOver = "capuli_koed";
				break;
			case EEnemy.Corpolian:
			case EEnemy.CorpolianVanguard:
			case EEnemy.CorpolianElite:
				voiceOver = "corpolian_koed";
				break;
			case EEnemy.Odran:
			case EEnemy.OdranPrime:
			case EEnemy.OdranBoothsEater:
				voiceOver = "odran_koed";
				break;
			case EEnemy.Teripian:
			case EEnemy.TeripianSpaceWarlock:
			case EEnemy.TeripianSpaceMage:
				voiceOver = "terapian_koed";
				break;
		}

		return voiceOver;
	}
}
