
/*
 * Holds the state and behaviour shared by fighters on both combat teams. Awake gathers the sibling
 * controllers for health, speed, attack, defense, power ability and effects, subscribes to the
 * power ability events and starts the actor in FillingSpeedBar. FromData then loads stats from
 * CombatActorData and calls PrepareVisual. A turn runs through the flow stage: AdvanceIdleTime
 * fills the speed bar, subclasses react in OnSpeedBarFilled, PrepareToLaunchActions moves to
 * Attacking, and EndActionPhase resets the bar, clears queued actions and consumes the power
 * ability. A knock-out is held back while Attacking and applied from EndActionPhase, and the
 * animation methods chain through done callbacks.
 */
using DG.Tweening;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;


public abstract class CombatTeamMember : AbstractCombatActor
{
	/// <summary>
	/// Slot position, set by FromData from its aIndex argument.
	/// </summary>
	public int Index;

	public int Rank;

	/// <summary>
	/// Gates turn flow: AdvanceIdleTime acts only in FillingSpeedBar, and IsReadyToPerformActions
	/// is true only in ReadyToAttack.
	/// </summary>
	public ECombatTeamMemberFlowStage CurrentFlowStage;

	protected CombatHealthController mHealthController;

	protected CombatActorSpeedController mSpeedController;

	protected CombatAttackController mAttackController;

	public CombatDefenseController mDefenseController;

	protected CombatPowerAbilityController mPowerAbilityController;

	protected CombatEffectController mCombatEffectController;

	/// <summary>
	/// Holds the watcher passed to PlayRangedAnticipation until OnRangedAnimationDone calls
	/// CompleteStep on it.
	/// </summary>
	protected CallbackWatcher mCallbackWatcher;


	/// <summary>
	/// Called last in FromData, after stats and templates are loaded, so subclasses can choose
	/// visuals from data set there.
	/// </summary>
	protected abstract void PrepareVisual();

	/// <summary>
	/// Called from AdvanceIdleTime right after the filled speed bar is hidden; the subclass decides
	/// the next flow stage.
	/// </summary>
	protected abstract void OnSpeedBarFilled();


	/// <summary>
	/// Detaches the handlers added in Awake so the controller's events stop calling into this
	/// actor.
	/// </summary>
	protected new void OnDestroy()
	{
		if (mPowerAbilityController) {
			mPowerAbilityController.PowerAbilityActivated -= OnPowerAbilityActivated;
			mPowerAbilityController.PowerAbilityDeactivated -= OnPowerAbilityDeactivated;
		}

		base.OnDestroy();
	}


	protected override void Awake()
	{
		base.Awake();

		mHealthController = GetComponent<CombatHealthController>();
		AnimationController = GetComponent<CombatActorAnimationController>();
		mSpeedController = GetComponent<CombatActorSpeedController>();
		mAttackController = GetComponent<CombatAttackController>();
		mDefenseController = GetComponent<CombatDefenseController>();
		mPowerAbilityController = GetComponent<CombatPowerAbilityController>();
		// The power ability controller is optional; every later use first checks that it exists,
		// as FromData also does for the defense controller.
		if (mPowerAbilityController) {
			mPowerAbilityController.PowerAbilityActivated += OnPowerAbilityActivated;
			mPowerAbilityController.PowerAbilityDeactivated += OnPowerAbilityDeactivated;
		}

		mCombatEffectController = GetComponent<CombatEffectController>();
		ActionList = new List<AbstractCombatActionData>();

		// Each actor begins filling its speed bar as soon as it is created.
		ChangeFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar);
	}


	public CombatActorAnimationController AnimationController { get; protected set; }

	public bool IsKnockedOut { get; protected set; }

	public float CurrentHealth => mHealthController.CurrentHealth;

	public float MaximumHealth => mHealthController.MaximumHealth;

	public float NormalizedHealth => mHealthController.NormalizedHealth;

	public float NormalizedSpeed => mSpeedController.NormalizedSpeed;

	public List<AbstractCombatActionData> ActionList { get; private set; }


	public virtual bool IsEligibleForCommand => !IsKnockedOut;

	/// <summary>
	/// Chooses teams from Affiliation, so an enemy's PlayerTeam is the handler's EnemyTeam and its
	/// OpponentTeam is the player team.
	/// </summary>
	public CombatTeam PlayerTeam =>
		Affiliation == ECombatAffiliation.Friendly ? Handler.PlayerTeam : Handler.EnemyTeam;

	public CombatTeam OpponentTeam =>
		Affiliation == ECombatAffiliation.Friendly ? Handler.EnemyTeam : Handler.PlayerTeam;

	public bool IsRanged { get; protected set; }


	/// <summary>
	/// Needs the controllers found in Awake. Speed is stored as the target idle time with the
	/// multiplier reset to 1, and defense values are applied only when a defense controller exists.
	/// </summary>
	public virtual void FromData(int aIndex, CombatActorData aCombatActorData)
	{
		Index = aIndex;

		mHealthController.CurrentHealth = aCombatActorData.Health;
		mHealthController.MaximumHealth = aCombatActorData.MaximumHealth;

		mSpeedController.TargetIdleTime = aCombatActorData.Speed;
		mSpeedController.Multiplier = 1.0F;

		mAttackController.FindBasicAttack();
		mAttackController.Strength = aCombatActorData.Strength;

		if (mDefenseController) {
			mDefenseController.MitigationRatio = aCombatActorData.BlockMitigation;
			mDefenseController.WindowDuration = aCombatActorData.DefenseWindow;
			mDefenseController.Multiplier = 1.0F;
		}

		if (mPowerAbilityController) {
			mPowerAbilityController.FindPowerAbility();
		}

		PrepareVisual();
	}


	public void ChangeFlowStage(ECombatTeamMemberFlowStage aFlowStage) => CurrentFlowStage = aFlowStage;

	public bool IsCurrentFlowStage(ECombatTeamMemberFlowStage aFlowStage) => CurrentFlowStage == aFlowStage;


	public void Spawn() => StartCoroutine(SpawnCoroutine());

	/// <summary>
	/// Loops the spawn-in animation for 1.2 seconds, then chains fight-from-idle into fight idle,
	/// shows the HUD overlay and reveals the speed bar; the last 1.33-second wait only delays the
	/// coroutine's end.
	/// </summary>
	IEnumerator SpawnCoroutine()
	{
		AnimationController.ShowRenderer();

		AnimationController.PlayAnimation(CombatAnimationLookup.SpawnIn, loops: -1);

		yield return new WaitForSeconds(1.2f);

		AnimationController.PlayAnimation(
			CombatAnimationLookup.FightFromIdle,
			doneCallback: AnimationController.PlayFightIdleAnimation
		);

		CombatModule.Instance.CombatHud.DisplayCombatActorOverlay(this);

		if (mSpeedController != null) {
			mSpeedController.SpeedBarSlider.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(1.33f);
	}


	/// <summary>
	/// Does nothing outside FillingSpeedBar, so speed builds only between turns; once the bar is
	/// full it is hidden before the subclass hook runs.
	/// </summary>
	public void AdvanceIdleTime(float aDeltaTime)
	{
		if (!IsCurrentFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar)) {
			return;
		}

		mSpeedController.AdvanceTime(aDeltaTime);
		if (mSpeedController.IsSpeedBarFilled) {
			mSpeedController.HideSpeedBar();

			OnSpeedBarFilled();
		}
	}


	public void RefreshEffects(float aDeltaTime) => mCombatEffectController.RefreshEffects(aDeltaTime);


	/// <summary>
	/// True only in ReadyToAttack with a speed multiplier that is not approximately zero, so a
	/// multiplier of 0 stops the actor from acting even when it is ready.
	/// </summary>
	public virtual bool IsReadyToPerformActions {
		get {
			// Not eligible to perform actions when having a 0.0 speed multiplier
			if (mSpeedController.Multiplier.ApproximatesTo(0.0F)) {
				return false;
			}

			if (IsCurrentFlowStage(ECombatTeamMemberFlowStage.ReadyToAttack)) {
				return true;
			}

			return false;
		}
	}


	public virtual void ReceiveTargetCommand(CombatTeamMember aTargetCombatTeamMember)
	{
	}


	public virtual void PrepareToLaunchActions() => ChangeFlowStage(ECombatTeamMemberFlowStage.Attacking);


	/// <summary>
	/// Ends a turn by resetting idle time, showing the speed bar, clearing queued actions,
	/// consuming any active power ability and returning to FillingSpeedBar. Because the stage is no
	/// longer Attacking, the Hurt call that follows for health at or below zero lets ApplyKnockOut
	/// complete the knock-out that was held back during the attack.
	/// </summary>
	public virtual void EndActionPhase()
	{
		mSpeedController.ResetTimeSpentIdle();

		mSpeedController.ShowSpeedBar();

		ActionList.Clear();

		if (mPowerAbilityController) {
			mPowerAbilityController.ConsumePowerAbility();
		}

		ChangeFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar);

		if (CurrentHealth > 0.0F) {
			return;
		}

		Hurt(CurrentHealth, true);
	}


	/// <summary>
	/// By default no alternate action exists; subclasses can override this to supply one.
	/// </summary>
	public virtual bool FindAlternateActionAtIndex(int aIndex) => false;

	/// <summary>
	/// With nothing to perform at that index, the actor goes straight back to filling its speed
	/// bar.
	/// </summary>
	public virtual void OnNoActionAvailableAtIndex(int aIndex) =>
		ChangeFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar);

	public void ClearQueuedActions() => ActionList.Clear();


	public void Heal(int aQuantity) => mHealthController.RestoreHealth(aQuantity);

	/// <summary>
	/// Plays the healing effect on the actor, then returns the amount that the health controller
	/// reports as restored.
	/// </summary>
	public float HealPercentage(float aPercentage)
	{
		CombatVfxOperator.Instance.PlayFx(ECombatVfx.GenericHealing, transform);
		return mHealthController.RestoreHealthPercentage(aPercentage);
	}

	public void Hurt(float aDamage) => mHealthController.DecreaseHealth(aDamage);


	/// <summary>
	/// With aIsKnockOutApplied false only health drops; when it is true, ApplyKnockOut is also
	/// tried, and its own checks decide whether the knock-out happens.
	/// </summary>
	public void Hurt(float aDamage, bool aIsKnockOutApplied)
	{
		mHealthController.DecreaseHealth(aDamage);

		// Bypass the alive checks to be able to perform a KO animation
		if (!aIsKnockOutApplied) {
			return;
		}

		ApplyKnockOut();
	}


	/// <summary>
	/// Runs only once per knock-out and is skipped when the actor is already knocked out, when
	/// health is above zero, or while it is Attacking. The crowd reacts negatively to a friendly KO
	/// and positively to an enemy KO, KnockOut plays the visuals, drag and combat effects are
	/// stopped, and the handler is told of the death.
	/// </summary>
	public void ApplyKnockOut()
	{
		if (IsKnockedOut) {
			return;
		}

		if (mHealthController.CurrentHealth > 0) {
			return;
		}

		// The KO animation has to be played outside of the Attack phase to make it visible
		if (IsCurrentFlowStage(ECombatTeamMemberFlowStage.Attacking)) {
			return;
		}

		if (Affiliation == ECombatAffiliation.Friendly) {
			CombatCrowdOperator.Instance.ReactToNegativeAction();
		} else {
			CombatCrowdOperator.Instance.ReactToPositiveAction();
		}

		// Set before the visuals and the handler call so that repeat calls return early at the
		// first check.
		IsKnockedOut = true;

		KnockOut();

		var combatPowerMeterDragReceiver = GetComponent<CombatPowerMeterDragReceiver>();
		if (combatPowerMeterDragReceiver != null) {
			combatPowerMeterDragReceiver.ShutdownSelectedEffect();
		}

		mCombatEffectController.KillEffects();

		Handler.OnCombatTeamMemberDeath(this);
	}


	/// <summary>
	/// Adds the KnockedOut state, starts the KO chain (KO in, then land, then a looping KO) and
	/// hides the speed bar.
	/// </summary>
	protected virtual void KnockOut()
	{
		AddState(ECombatActorState.KnockedOut);

		AnimationController.PlayAnimation(
			CombatAnimationLookup.FightKoIn,
			doneCallback: OnKoInAnimationDone
		);

		mSpeedController.HideSpeedBar();
	}


	/// <summary>
	/// Restores a fraction of maximum health, then removes the knocked-out state and flag and shows
	/// the speed bar; the flow stage is left as it was. Returns the amount restored.
	/// </summary>
	public float Revive(float aNormalizedHealth)
	{
		float restoredHealth = mHealthController.RestoreHealthPercentage(aNormalizedHealth);
		RemoveState(ECombatActorState.KnockedOut);

		IsKnockedOut = false;

		mSpeedController.ShowSpeedBar();

		return restoredHealth;
	}


	/// <summary>
	/// Strength is scaled by 1.2 while the power ability is active and truncated to int, so
	/// strength 15 gives 18 and strength 12 gives (int)14.4 = 14.
	/// </summary>
	public int GetAttackPower()
	{
		int calculatedAttack = mAttackController.Strength;

		if (mPowerAbilityController) {
			calculatedAttack = (int) (calculatedAttack * (!mPowerAbilityController.IsPowerAbilityActivated ? 1.0F : 1.2F));
		}

		return calculatedAttack;
	}


	/// <summary>
	/// Stops any drag-selection effect when the ability activates, then tags the actor with the
	/// PowerAbilityActivated state.
	/// </summary>
	protected virtual void OnPowerAbilityActivated()
	{
		var combatPowerMeterDragReceiver = GetComponent<CombatPowerMeterDragReceiver>();
		if (combatPowerMeterDragReceiver != null) {
			combatPowerMeterDragReceiver.ShutdownSelectedEffect();
		}

		AddState(ECombatActorState.PowerAbilityActivated);
	}


	protected virtual void OnPowerAbilityDeactivated() => RemoveState(ECombatActorState.PowerAbilityActivated);


	/// <summary>
	/// Friendly actors lunge 2 units along negative X and enemies along positive X. The move lasts
	/// CurrentAnimationDuration, which is read after FightHit has started.
	/// </summary>
	public void PlayMeleeAttackAnimation()
	{
		Vector3 offsetPosition;

		if (Affiliation == ECombatAffiliation.Friendly) {
			offsetPosition = new Vector3(-2.0F, 0, 0);
		} else {
			offsetPosition = new Vector3(2.0F, 0, 0);
		}

		AnimationController.PlayAnimation(
			CombatAnimationLookup.FightHit,
			doneCallback: OnMeleeAttackHitAnimationDone
		);

		MoveTo(
			transform.localPosition + offsetPosition, AnimationController.CurrentAnimationDuration
		);
	}


	void OnMeleeAttackHitAnimationDone() => AnimationController.PlayAnimation(
		CombatAnimationLookup.FightHitLand,
		1,
		OnMeleeAttackHitLandAnimationDone
	);


	static void OnMeleeAttackHitLandAnimationDone()
	{
	}


	public void PlayJumpBackAnimation() => AnimationController.PlayAnimation(
		CombatAnimationLookup.FightJumpback,
		1,
		OnJumpBackAnimationDone
	);


	void OnJumpBackAnimationDone() => AnimationController.PlayAnimation(
		CombatAnimationLookup.FightLandback,
		1,
		OnLandBackAnimationDone
	);


	static void OnLandBackAnimationDone()
	{
	}


	/// <summary>
	/// The hit effect plays even on a knocked-out actor; only the hurt animation is skipped, so the
	/// KO loop is not replaced.
	/// </summary>
	public void PlayHurtAnimation()
	{
		PlayHitFx();

		if (IsKnockedOut) {
			return;
		}

		AnimationController.PlayAnimation(
			CombatAnimationLookup.HurtOut,
			doneCallback: OnHurtAnimationDone
		);
	}


	public void PlayRangedHurtAnimation()
	{
		PlayComboHitRangedFx();

		if (IsKnockedOut) {
			return;
		}

		AnimationController.PlayAnimation(
			CombatAnimationLookup.HurtOut,
			doneCallback: OnHurtAnimationDone
		);
	}


	public virtual void PlayHitFx() => PlayHitFxWithRandom(ECombatVfx.GenericHit);


	public virtual void PlayComboHitRangedFx() => PlayHitFxWithRandom(ECombatVfx.GenericRangedHit);


	/// <summary>
	/// Moves the spawned effect by a random -0.5 to 0.5 on local X and Y, so repeated hits do not
	/// stack in one spot.
	/// </summary>
	protected virtual void PlayHitFxWithRandom(ECombatVfx aCombatVfx)
	{
		CombatVfxOperator.FxSystem fxSystem = CombatVfxOperator.Instance.PlayFx(aCombatVfx, transform);
		float minRangeX = Random.Range(-0.5F, 0.5F);
		float minRangeY = Random.Range(-0.5F, 0.5F);
		fxSystem.RootObject.transform.localPosition += new Vector3(minRangeX, minRangeY, 0);
	}


	void OnHurtAnimationDone() => AnimationController.PlayFightIdleAnimation();


	void OnKoInAnimationDone() => AnimationController.PlayAnimation(
		CombatAnimationLookup.FightKoInLand,
		doneCallback: OnKoInLandAnimationDone
	);


	void OnKoInLandAnimationDone() => AnimationController.PlayAnimation(CombatAnimationLookup.FightKoLoop, loops: -1);


	/// <summary>
	/// Starts the power-in animation and waits for its duration, so a caller can yield on this
	/// coroutine until it finishes.
	/// </summary>
	public IEnumerator PlayPowerAbilityInAnimation()
	{
		AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerIn);

		yield return new WaitForSeconds(AnimationController.CurrentAnimationDuration);
	}


	public void PlayPowerAbilityOutAnimation() => AnimationController.PlayAnimation(
		CombatAnimationLookup.FightPowerOut,
		doneCallback: OnPowerOutAnimationDone
	);


	void OnPowerOutAnimationDone() => AnimationController.PlayAnimation(CombatAnimationLookup.FightIdle, loops: -1);


	/// <summary>
	/// Plays from-idle, then anticipate, then returns to looping idle and completes one watcher
	/// step, so the caller can wait for the wind-up to end.
	/// </summary>
	public void PlayRangedAnticipation(CallbackWatcher aCallbackWatcher)
	{
		mCallbackWatcher = aCallbackWatcher;

		AnimationController.PlayAnimation(
			CombatAnimationLookup.FightFromIdle,
			doneCallback: OnRangedFromIdleAnimationDone
		);
	}


	void OnRangedFromIdleAnimationDone() => AnimationController.PlayAnimation(
		CombatAnimationLookup.FightAnticipate,
		doneCallback: OnRangedAnimationDone
	);


	void OnRangedAnimationDone()
	{
		AnimationController.PlayAnimation(CombatAnimationLookup.FightIdle, loops: -1);

		mCallbackWatcher.CompleteStep();
	}


	/// <summary>
	/// The drag and targeting hooks are empty by default; subclasses override the ones they need.
	/// </summary>
	public virtual void StartDragging()
	{
	}


	public virtual void EndDragging()
	{
	}


	public virtual void ShowAsTargeted()
	{
	}


	public virtual void ShowAsNotTargeted()
	{
	}
}
