using System;
using allalor.localization.driver.messaging;
using com.garrarel.conman.gameevent.specialization;
using com.garrarel.conman.gameevent.type;
using UnityEngine;

/// <summary>
/// Base of every game event component (GameEvent1…N, created by GameEventModule on a game object
/// named after the event). Initialize takes the event's template, loads its specialization and
/// applies the save data of a resumed event; the event starts on its first frame (Start), once its
/// launcher has set it up and the module counts it, and only while a convention is running (one
/// resumed from the save waits for the convention's launch). The event calls RaiseCompleted once it
/// is over, after which the module destroys it.
/// </summary>
public abstract class AbstractGameEvent : MonoBehaviour
{
	protected GameEvent mGameEvent;

	protected GameEventSpecialization mSpecialization;

	private bool mIsCompleted;

	public event Action<AbstractGameEvent> Completed;

	public EGameEvent GameEventId
	{
		get { return mGameEvent != null ? (EGameEvent)mGameEvent.referenceId : EGameEvent.None; }
	}

	/// <summary>
	/// How much the event adds to the module's running difficulty while active.
	/// </summary>
	public int Difficulty
	{
		get { return mGameEvent != null ? mGameEvent.difficulty : 0; }
	}

	public void Initialize(GameEvent aGameEventTemplate, GameEventData aSaveStateData = null)
	{
		mGameEvent = aGameEventTemplate;
		GetSpecialization(aGameEventTemplate.specializationId);

		if (aSaveStateData != null)
		{
			ApplySaveData(aSaveStateData);
		}
	}

	protected void Start()
	{
		if (ConventionModule.Instance.IsInConvention)
		{
			StartGameEvent();
		}
		else
		{
			ConventionModule.Instance.ConventionLaunched += OnConventionLaunched;
		}
	}

	private void OnConventionLaunched()
	{
		ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;
		StartGameEvent();
	}

	protected abstract void GetSpecialization(string aSpecializationTemplatetId);

	protected abstract void StartGameEvent();

	/// <summary>
	/// Called from OnDestroy to let the event unhook itself.
	/// </summary>
	protected abstract void Destroy();

	protected void OnDestroy()
	{
		if (ConventionModule.IsInstantiated)
		{
			ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;
		}
		Destroy();
	}

	/// <summary>
	/// The state to save for a resumed event; null (the default) leaves the event out of the save.
	/// </summary>
	public virtual GameEventData ToSaveData()
	{
		return null;
	}

	protected virtual void ApplySaveData(GameEventData aSaveStateData)
	{
	}

	public LocalizationId GetGameEventBannerNotificationId()
	{
		return mGameEvent.bannerLocalizationId;
	}

	/// <summary>
	/// Tells the listeners (GameEventModule first) that the event is over; only the first call
	/// counts.
	/// </summary>
	protected void RaiseCompleted()
	{
		if (mIsCompleted)
		{
			return;
		}

		mIsCompleted = true;
		Completed?.Invoke(this);
	}
}
