using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.combat.configuration;
using DG.Tweening;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Operator handling combat orbs.
/// <para>Combat orbs are clickable items that can be spawned within the combat screen by different ways.</para>
/// </summary>
public class CombatOrbOperator : MonoSingleton<CombatOrbOperator>, IUpdatable
{
	#region Attributes

	private PoolGroup      mCombatPool;
	private bool           mIsUpdatingCombatOrbs;
	private bool mIsForcedInUpper;

	/// <summary>
	/// Time in seconds before spawn a new orb.
	/// </summary>
	private float mElapsedTimeBeforeAutomaticSpawn;

	/// <summary>
	/// Enabled option for the automatic spawning of orbs. (This is used when orbs all have to be disabled for any reason: debug, optimisation, etc).
	/// </summary>
	private bool mIsAutomaticSpawningEnabled;

	/// <summary>
	/// Enabled option for the spawning or use of orbs by this operator. (This is used when orbs all have to be disabled for any reason: debug, optimisation, etc).
	/// </summary>
	/// <remarks>This option is very practical when recording a movie as orbs might kill the camera position.</remarks>
	public bool IsEnabled = true;

	/// <summary>
	/// Value of the small power orb.
	/// </summary>
	public int SmallPowerOrbValue;

	/// <summary>
	/// Value of the big power orb.
	/// </summary>
	public int BigPowerOrbValue;

	/// <summary>
	/// Time in seconds to move the  Combat Orb to its final destination.
	/// </summary>
	public float OrbMovementDuration = 0.5f;

	/// <summary>
	/// Percentage of chance of having at least one big power orb spawned when calling a generic orb spawning method.
	/// </summary>
	public float PercentageOfBigPowerOrb;

	/// <summary>
	/// Value of the healing orb.
	/// </summary>
	public int HealingOrbValue;

	/// <summary>
	/// Percentage of chance of having at least one healing orb spawned when calling a generic orb spawning method.
	/// </summary>
	public float PercentageOfHealingOrb;

	/// <summary>
	/// Time interval in seconds between each automatic orb spawning. (Used when no enemy is killed).
	/// </summary>
	public float OrbSpawnInterval;

	/// <summary>
	/// Time duration in seconds of automatic orbs: when this timer is elapsed, the orb automatically disappears.
	/// </summary>
	public float OrbDisplayDuration;

	/// <summary>
	/// Number of orbs spawned when a superfan attacks.
	/// </summary>
	public int OrbDroppedBySuperfanAttack;

	/// <summary>
	/// Number of orbs spawned when defending.
	/// </summary>
	public int OrbDroppedBySuperfanDefense;

	/// <summary>
	/// Number of orbs spawned when an enemy attacks.
	/// </summary>
	public int OrbDroppedByEnemyAttack;

	/// <summary>
	/// Conversion from orb type to pool key.
	/// </summary>
	private readonly Dictionary<ECombatOrbType, RData> mOrbTypeToRDataMap = new Dictionary<ECombatOrbType, RData>(EnumComparer.CombatOrbEnumComparer);

	/// <summary>
	/// Currently active orbs.
	/// </summary>
	private readonly List<AbstractCombatOrb> mActiveCombatOrbList = new List<AbstractCombatOrb>(8);

	/// <summary>
	/// Pending list of orbs to destroy, whose destruction has been delayed because of orbs list modification while updating internal delay timers.
	/// </summary>
	private readonly List<AbstractCombatOrb> mCombatOrbToDestroyList = new List<AbstractCombatOrb>(4);

	#endregion

	#region MonoBehaviour & MonoSingleton

	protected void OnDestroy()
	{
		if (MonoSingleton<UpdateManager>.IsInstantiated)
		{
			MonoSingleton<UpdateManager>.Instance.Unregister(this);
		}

		base.OnDestroy();
	}

	protected override void Init()
	{
		mCombatPool = PoolManager.Instance.CombatPool;
	}

	#endregion

	#region IUpdatable implementation

	public void OnUpdate()
	{
		CheckForNewAutomaticOrb();

		// The count is taken after the automatic spawn check, so an orb spawned this frame also
		// has its timer updated.
		int combatOrbsCount = mActiveCombatOrbList.Count;
		if (combatOrbsCount == 0)
		{
			return;
		}

		// Updates delayed destruction.
		mIsUpdatingCombatOrbs = true;
		// Iterates backwards so RemoveAt leaves the remaining indices valid.
		for (int i = combatOrbsCount - 1; i >= 0; i--)
		{
			var combatOrb = mActiveCombatOrbList[i];
			combatOrb.UpdateElapsedDuration();

			if (!combatOrb.IsCollectionMissed)
			{
				continue;
			}

			OnCombatOrbMissed(combatOrb);

			mActiveCombatOrbList.RemoveAt(i);
		}

		mIsUpdatingCombatOrbs = false;

		// Removes orbs pending to be destroyed right now.
		combatOrbsCount = mCombatOrbToDestroyList.Count;
		if (combatOrbsCount <= 0)
		{
			return;
		}

		for (int i = 0; i < combatOrbsCount; i++)
		{
			mActiveCombatOrbList.Remove(mCombatOrbToDestroyList[i]);
		}

		mCombatOrbToDestroyList.Clear();
	}

	#endregion

	#region Public methods

	public IEnumerator Preload()
	{
		ApplyCombatConfiguration();

		var pool = MonoSingleton<ResourceModule>.Instance.Combat.PowerOrbSmallRData;
		mOrbTypeToRDataMap[ECombatOrbType.PowerMeterSmall] = pool;
		mCombatPool.AddPool(pool);

		pool = MonoSingleton<ResourceModule>.Instance.Combat.PowerOrbLargeRData;
		mOrbTypeToRDataMap[ECombatOrbType.PowerMeterLarge] = pool;
		mCombatPool.AddPool(pool);

		pool = MonoSingleton<ResourceModule>.Instance.Combat.HealingOrbRData;
		mOrbTypeToRDataMap[ECombatOrbType.Healing] = pool;
		mCombatPool.AddPool(pool);

		yield break;
	}

	private void ApplyCombatConfiguration()
	{
		var configuration = MonoSingleton<CombatModule>.Instance.Configuration;
		SmallPowerOrbValue = configuration.smallOrbValue;
		BigPowerOrbValue = configuration.bigOrbValue;
		// The configuration stores percentages from 0 to 100, converted to 0 to 1 to compare with
		// Random.value; for example 25 becomes 0.25.
		PercentageOfBigPowerOrb = configuration.percentageOfBigOrb / 100.0f;
		HealingOrbValue = configuration.healingOrbValue;
		PercentageOfHealingOrb = configuration.percentageOfHealingOrb / 100.0f;
		OrbSpawnInterval = (float) configuration.orbSpawnInterval;
		OrbDisplayDuration = (float) configuration.orbDisplayDuration;
		OrbDroppedBySuperfanAttack = configuration.orbDroppedBySuperfanAttack;
		OrbDroppedBySuperfanDefense = configuration.orbDroppedBySuperfanDefense;
		OrbDroppedByEnemyAttack = configuration.orbDroppedByEnemyAttack;
	}

	public void StartUpdateProcess()
	{
		MonoSingleton<UpdateManager>.Instance.Register(this);
	}

	public void SpawnAttackOrbs(bool aIsPlayerAttack)
	{
		if (!IsEnabled)
		{
			return;
		}

		int count = aIsPlayerAttack ? OrbDroppedBySuperfanAttack : OrbDroppedByEnemyAttack;
		SpawnOrb(count);
	}

	public void SpawnDefenseOrbs()
	{
		if (!IsEnabled)
		{
			return;
		}

		SpawnOrb(OrbDroppedBySuperfanDefense);
	}

	public void SpawnKillOrbs()
	{
	}

	/// <summary>
	/// Spawns some orbs by dice roll.
	/// <para>Chance of having at least one big orb spawned is <see cref="PercentageOfBigPowerOrb"/> (from number of orb instance from given quantity).</para>
	/// <para>Other orb are of the small type.</para>
	/// </summary>
	/// <param name="aQuantity">Number of orbs to spawn.</param>
	public void SpawnOrb(int aQuantity)
	{
		if (!IsEnabled)
		{
			return;
		}

		// Each orb rolls on its own. The healing roll comes first, and the big orb chance applies
		// only to non-healing orbs: with 20% healing and 25% big, about 20% heal, 20% big and 60%
		// small.
		for (int i = 0; i < aQuantity; i++)
		{
			var randomPercent = Random.value;
			if (randomPercent < PercentageOfHealingOrb)
			{
				// Spawns heal orb first.
				SpawnOrb(ECombatOrbType.Healing);
			}
			else
			{
				// Decide orb size.
				randomPercent = Random.value;
				SpawnOrb(randomPercent < PercentageOfBigPowerOrb ? ECombatOrbType.PowerMeterLarge : ECombatOrbType.PowerMeterSmall);
			}
		}
	}

	/// <summary>
	/// Spawns orbs.
	/// </summary>
	/// <param name="aType">The type of orb to spawn.</param>
	/// <param name="aQuantity">Number of orbs to spawn.</param>
	public void SpawnOrb(ECombatOrbType aType, int aQuantity)
	{
		if (!IsEnabled)
		{
			return;
		}

		for (int i = 0; i < aQuantity; i++)
		{
			SpawnOrb(aType);
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Spawns new orb on the screen and sets all its data. Orb will be automatically destroyed after <see cref="OrbDisplayDuration"/>.
	/// </summary>
	/// <param name="aType">Type of orb to spawn.</param>
	private void SpawnOrb(ECombatOrbType aType)
	{
		switch (aType)
		{
			case ECombatOrbType.PowerMeterSmall:
				SpawnPowerMeterOrb(SmallPowerOrbValue, false);
				break;

			case ECombatOrbType.PowerMeterLarge:
				SpawnPowerMeterOrb(BigPowerOrbValue, true);
				break;

			case ECombatOrbType.Healing:
				SpawnHealingOrb(HealingOrbValue);
				break;

			// Unsupported types spawn nothing.
			default:
				string message = string.Format("Combat Orb of type '{0}' not supported.", aType);
				break;
		}
	}

	private void SpawnPowerMeterOrb(int aValue, bool aIsBigOrb)
	{
		var gameObject = SpawnOrbAtRandomLocation(aIsBigOrb ? ECombatOrbType.PowerMeterLarge : ECombatOrbType.PowerMeterSmall);
		var powerMeterCombatOrb = gameObject.GetComponent<PowerMeterCombatOrb>();

		powerMeterCombatOrb.SetCollectionCallback(OnCombatOrbCollected);
		powerMeterCombatOrb.Reset();
		powerMeterCombatOrb.Value = aValue;
		powerMeterCombatOrb.MaximumDuration = OrbDisplayDuration;

		mActiveCombatOrbList.Add(powerMeterCombatOrb);
	}

	private void SpawnHealingOrb(int aValue)
	{
		var gameObject = SpawnOrbAtRandomLocation(ECombatOrbType.Healing);
		var healingCombatOrb = gameObject.GetComponent<HealingCombatOrb>();

		healingCombatOrb.SetCollectionCallback(OnCombatOrbCollected);
		healingCombatOrb.Reset();
		healingCombatOrb.Value = aValue;
		healingCombatOrb.MaximumDuration = OrbDisplayDuration;

		mActiveCombatOrbList.Add(healingCombatOrb);
	}

	private GameObject SpawnOrbAtRandomLocation(ECombatOrbType aCombatOrbType)
	{
		var pool = mOrbTypeToRDataMap[aCombatOrbType];
		var gameObject = mCombatPool.GetInstance(pool, MonoSingleton<CombatView>.Instance.OrbContainer);

		// Random position.
		var randomPosition = new Vector3(Random.Range(-2.5f, 1.2f), 0.0f, 0.0f);

		// There is an equal chance of having an orb spawned in the "upper part" or the "lower part" in terms of the board game space.
		if (mIsForcedInUpper || Random.value >= 0.5)
		{
			randomPosition.z = Random.Range(3.5f, 8.0f);
		}
		else
		{
			// Range arguments are reversed, but Random.Range still returns values between -3.8 and
			// -0.25.
			randomPosition.z = Random.Range(-0.25f, -3.8f);
		}

		gameObject.transform.localPosition = randomPosition;

		return gameObject;
	}

	private void OnCombatOrbCollected(AbstractCombatOrb aCombatOrb)
	{
		switch (aCombatOrb.CombatOrbType)
		{
			case ECombatOrbType.PowerMeterSmall:
			case ECombatOrbType.PowerMeterLarge:
				CollectPowerMeterOrb(aCombatOrb as PowerMeterCombatOrb);
				break;

			case ECombatOrbType.Healing:
				CollectHealingOrb(aCombatOrb as HealingCombatOrb);
				break;
		}

		// Can't destroy/modify an collection while updating its internal delay timers.
		if (mIsUpdatingCombatOrbs)
		{
			mCombatOrbToDestroyList.Add(aCombatOrb);
		}
		else
		{
			mActiveCombatOrbList.Remove(aCombatOrb);
		}
	}

	private void CollectPowerMeterOrb(PowerMeterCombatOrb aPowerMeterOrb)
	{
		ConManAudioManager.Instance.PlaySFX("sfx_battle_pickUpPowerOrbs", 0.9f, 0.0f, 0.0f);

		var targetPosition = MonoSingleton<CombatView>.Instance.CombatPowerMeter.transform.position;
		aPowerMeterOrb.transform.DOMove(targetPosition, OrbMovementDuration).SetEase(Ease.OutQuad).OnComplete(() => OnCombatOrbDestinationReached(aPowerMeterOrb));
	}

	private void CollectHealingOrb(HealingCombatOrb aHealingOrb)
	{
		ConManAudioManager.Instance.PlaySFX("sfx_battle_pickUphealth", 0.9f, 0.0f, 0.0f);
		ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_heal", 1.0f, 0.0f, 0.0f);

		// The target is picked at collection time, but the heal goes to whoever is the lowest
		// member on arrival, which may be someone else.
		var teamMember = MonoSingleton<CombatModule>.Instance.CurrentCombat.PlayerTeam.MemberWithLowestNormalizedHealth;
		aHealingOrb.transform.DOMove(teamMember.transform.position, OrbMovementDuration).SetEase(Ease.OutQuad).OnComplete(() => OnHealCombatOrbDestinationReached(aHealingOrb));
	}

	private void OnCombatOrbDestinationReached(AbstractCombatOrb aCombatOrb)
	{
		MonoSingleton<CombatPowerMeterOperator>.Instance.IncreaseValue((int) aCombatOrb.Value);

		aCombatOrb.PlayCollectAnimation();
		// Release is delayed by OrbMovementDuration, which lets the collect animation play before
		// the object goes back to the pool.
		MonoSingleton<ApplicationManager>.Instance.DelayCall(() => { PoolManager.Instance.CombatPool.ReleaseInstance(aCombatOrb.gameObject); }, OrbMovementDuration);
	}

	private void OnHealCombatOrbDestinationReached(HealingCombatOrb aCombatOrb)
	{
		// Apply healing to member.
		var teamMember = MonoSingleton<CombatModule>.Instance.CurrentCombat.PlayerTeam.MemberWithLowestNormalizedHealth;
		// A knocked out member gets no heal or indicator, but the orb is still consumed.
		if (!teamMember.IsKnockedOut)
		{
			// Value is treated as a percentage: a HealingOrbValue of 15 heals 0.15 of health. The
			// amount actually healed is what gets displayed.
			float realHeal = teamMember.HealPercentage(aCombatOrb.Value / 100.0f);
			MonoSingleton<CombatIndicatorOperator>.Instance.DisplayHeal(teamMember.transform.position, (int) realHeal);
			MonoSingleton<CombatCrowdOperator>.Instance.ReactToPositiveAction();
		}

		aCombatOrb.PlayCollectAnimation();
		MonoSingleton<ApplicationManager>.Instance.DelayCall(() => { PoolManager.Instance.CombatPool.ReleaseInstance(aCombatOrb.gameObject); }, OrbMovementDuration);
	}

	private static void OnCombatOrbMissed(AbstractCombatOrb aCombatOrb)
	{
		// Release combat orb, not to be moved anywhere.
		PoolManager.Instance.CombatPool.ReleaseInstance(aCombatOrb.gameObject);
	}

	/// <summary>
	/// Enables automatic spawning of orbs.
	/// </summary>
	public void EnableAutomaticSpawning()
	{
		mIsAutomaticSpawningEnabled = true;
	}

	/// <summary>
	/// Disables automatic spawning of orbs.
	/// </summary>
	public void DisableAutomaticSpawning()
	{
		mIsAutomaticSpawningEnabled = false;
	}


	private void CheckForNewAutomaticOrb()
	{
		if (!mIsAutomaticSpawningEnabled)
		{
			return;
		}

		// Uses combat time, not Unity time, so automatic spawning follows however
		// CombatTimeOperator scales or pauses time.
		mElapsedTimeBeforeAutomaticSpawn += MonoSingleton<CombatTimeOperator>.Instance.DeltaTime;
		// With <=, a spawn happens only once the accumulated time passes the interval strictly.
		// Leftover time is dropped when it resets, so spawns drift slightly later than the exact
		// interval.
		if (mElapsedTimeBeforeAutomaticSpawn <= OrbSpawnInterval)
		{
			return;
		}

		mElapsedTimeBeforeAutomaticSpawn = 0.0f;
		SpawnOrb(1);
	}

	public AbstractCombatOrb GetFirstActiveCombatOrb()
	{
		// Throws if no orb is active; callers must make sure at least one exists.
		return mActiveCombatOrbList[0];
	}

	public void ForceOrbsInUpperPart()
	{
		mIsForcedInUpper = true;
	}

	#endregion
}
