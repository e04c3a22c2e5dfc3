/*
 * Registers with UpdateManager on Initialize and unregisters on destroy when the manager still
 * exists. The countdown starts at zero, so hype is added on the first update and then each time
 * the interval elapses.
 */
using BelmeZa;
using UnityEngine;

/// <summary>
/// Adds Template.value of hype once per Template.interval, using convention time.
/// </summary>
public class HypeBuffer : AbstractDecorationBuffer, IUpdatable
{
	private TimeContext mTimeContext;

	private float mNextRefresh;

	/// <summary>
	/// Fetched on first use and then reused.
	/// </summary>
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

		// Resets to the full interval instead of carrying over the overshoot; an interval of 5
		// reached 0.3 late still waits 5 more.
		mNextRefresh = Template.interval;

		ConventionModule.Instance.AffectHype((float)Template.value);
	}

	private void OnDestroy()
	{
		if (UpdateManager.IsInstantiated)
		{
			UpdateManager.Instance.Unregister(this);
		}
	}
}
