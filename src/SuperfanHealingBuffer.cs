/*
 * Uses the same countdown as the hype buffer. It registers on Initialize and unregisters on
 * destroy, and the timer starts at zero so the first heal happens on the first update. Each tick
 * scans the whole superfan list from CrowdComponent and heals those that pass the distance test.
 * Healing is applied per tick, not spread over the interval.
 */
using BelmeZa;
using UnityEngine;

/// <summary>
/// Every Template.interval of convention time, restores Template.value health to each superfan
/// within Radius.
/// </summary>
public class SuperfanHealingBuffer : AbstractDecorationBuffer, IUpdatable
{
	private TimeContext mTimeContext;

	private float mNextRefresh;

	private TimeContext TimeContext => mTimeContext ?? (mTimeContext = TimeModule.Instance.GetTimeContext(ETimeContext.Convention));

	public override void Initialize()
	{
		UpdateManager.Instance.Register(this);
	}

	public void OnUpdate()
	{
		mNextRefresh -= TimeContext.DeltaTime;
		if (mNextRefresh > 0f)
		{
			return;
		}

		mNextRefresh = Template.interval;

		HealSuperfanWithinRange();
	}

	private void OnDestroy()
	{
		if (UpdateManager.IsInstantiated)
		{
			UpdateManager.Instance.Unregister(this);
		}
	}

	private void HealSuperfanWithinRange()
	{
		CrowdComponent.Instance.SuperfanControllerList
		              .ForAll(superfan => TestDistance(superfan.transform),
		                      superfan => { superfan.Health.RestoreHealth((float)Template.value); });
	}

	/// <summary>
	/// Inclusive 3D distance from the decoration's position, so height differences count and a
	/// superfan exactly at Radius is healed.
	/// </summary>
	private bool TestDistance(Transform aTransform)
	{
		return Vector3.Distance(aTransform.position, transform.position) <= Radius;
	}
}
