using System.Collections;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Operator handling combat indicators.
/// <para>Indicators include orbs, hits points on characters, damage & heals done to characters, etc.</para>
/// </summary>
public class CombatIndicatorOperator : MonoSingleton<CombatIndicatorOperator>
{
	/// <summary>
	/// Pools handling the different types of indicators.
	/// </summary>
	private PoolGroup mCombatPool;

	/// <summary>
	/// Enabled option for the use of indicators by this operator. (This is used when effects all have to be disabled for any reason: debug, optimisation, etc).
	/// </summary>
	/// <remarks>This option is very practical when recording a movie as all indicators might kill the camera position.</remarks>
	public bool IsEnabled = true;

	protected override void Init()
	{
		mCombatPool = PoolManager.Instance.CombatPool;
	}

	public IEnumerator Preload()
	{
		mCombatPool.AddPool(MonoSingleton<ResourceModule>.Instance.Combat.DamageIndicatorRData);
		mCombatPool.AddPool(MonoSingleton<ResourceModule>.Instance.Combat.DamagePoisonIndicatorRData);
		mCombatPool.AddPool(MonoSingleton<ResourceModule>.Instance.Combat.BlockIndicatorRData);
		mCombatPool.AddPool(MonoSingleton<ResourceModule>.Instance.Combat.HealIndicatorRData);

		yield break;
	}

	public void DisplayDamage(Vector3 aWorldPosition, float aValue)
	{
		if (!IsEnabled)
		{
			return;
		}

		// Retrieve localized int value.
		int roundedValue = (int) aValue;

		// Indicators are pooled, so the label alpha and scale must be reset on each reuse;
		// UpdateLabel and DisplayIndicator handle that.
		var instance = DisplayIndicator(aWorldPosition, MonoSingleton<ResourceModule>.Instance.Combat.DamageIndicatorRData);
		var indicator = instance.GetComponent<BasicCombatIndicator>();
		indicator.UpdateLabel(LocalizationUtil.Format(roundedValue));
		indicator.Run(OnAnimationComplete);

		// Scaling comes after DisplayIndicator because that call resets the scale to one.
		if (aValue > 50.0f)
		{
			// scale if high damage
			instance.transform.localScale = Vector3.one * 2.0f;
		}
	}

	public void DisplayPoisonDamage(Vector3 aWorldPosition, float aValue)
	{
		if (!IsEnabled)
		{
			return;
		}

		// Retrieve localized int value.
		int roundedValue = (int) aValue;

		var instance = DisplayIndicator(aWorldPosition, MonoSingleton<ResourceModule>.Instance.Combat.DamagePoisonIndicatorRData);
		var indicator = instance.GetComponent<BasicCombatIndicator>();
		indicator.UpdateLabel(LocalizationUtil.Format(roundedValue));
		indicator.Run(OnAnimationComplete);

		if (aValue > 50.0f)
		{
			// scale if high damage
			instance.transform.localScale = Vector3.one * 2.0f;
		}
	}

	public void DisplayBlocked(Vector3 aWorldPosition, float aValue)
	{
		if (!IsEnabled)
		{
			return;
		}

		// Retrieve localized int value.
		int roundedValue = (int) aValue;

		var instance = DisplayIndicator(aWorldPosition, MonoSingleton<ResourceModule>.Instance.Combat.BlockIndicatorRData);
		var indicator = instance.GetComponent<BasicCombatIndicator>();
		indicator.UpdateLabel(LocalizationUtil.Format(roundedValue));
		indicator.Run(OnAnimationComplete);
	}

	public void DisplayHeal(Vector3 aWorldPosition, float aValue)
	{
		if (!IsEnabled)
		{
			return;
		}

		// Retrieve localized int value.
		int roundedValue = (int) aValue;

		var instance = DisplayIndicator(aWorldPosition, MonoSingleton<ResourceModule>.Instance.Combat.HealIndicatorRData);
		var indicator = instance.GetComponent<BasicCombatIndicator>();
		indicator.UpdateLabel(LocalizationUtil.Format(roundedValue));
		indicator.Run(OnAnimationComplete);
	}

	/// <summary>
	/// Returns a pooled instance parented to the HUD canvas and placed over the world point, lifted
	/// by aInitialHeight world units (2 by default).
	/// </summary>
	public GameObject DisplayIndicator(Vector3 aWorldPosition, RData aRData, float aInitialHeight = 2.0f)
	{
		// Retrieve transform of the screen space canvas on which the indicators will be displayed.
		var containerTransform = MonoSingleton<CombatModule>.Instance.CombatHud.CanvasTransform;

		var gameObject = mCombatPool.GetInstance(aRData, containerTransform);
		// A pooled instance may come back scaled by 2 from a high damage display, so scale is
		// reset here.
		gameObject.transform.localScale = Vector3.one;

		var combatCamera = MonoSingleton<CombatView>.Instance.CombatCamera;
		// Projects through the combat camera into viewport space, then back out through the first
		// HUD camera, so the HUD element lands over the world point.
		var indicatorPositionInCameraViewport = combatCamera.WorldToViewportPoint(aWorldPosition + Vector3.up * aInitialHeight);
		var indicatorWorldPosition = MonoSingleton<CombatModule>.Instance.CombatHud.m_ScreenCameras[0].ViewportToWorldPoint(indicatorPositionInCameraViewport);
		// Z is flattened to 0 so the indicator sits on the canvas plane whatever depth the HUD
		// camera conversion gives.
		indicatorWorldPosition.z = 0.0f;
		gameObject.transform.position = indicatorWorldPosition;

		return gameObject;
	}

	/// <summary>
	/// Callback given to BasicCombatIndicator.Run; it fires once the move tween ends.
	/// </summary>
	private void OnAnimationComplete(BasicCombatIndicator aIndicator)
	{
		// Animation completed, pool is told that the instance is free.
		mCombatPool.ReleaseInstance(aIndicator.gameObject);
	}
}
