/*
 * Launches critters game events from the garbage bin this component sits on, tagging each event
 * with the bin's id and transform. Initialize must run before Start, which reads the interval
 * Initialize loads; Activate starts a per-frame timer coroutine that pauses during fever mode or
 * the critters buff.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class CrittersSpawner : MonoBehaviour
{
	[HideInInspector]
	public bool IsActive { get; private set; }
    public float SpawnElapsedTime;
    public float SpawnTargetTime;
    
    private EGameEvent mCrittersGameEvent;
    private com.garrarel.conman.gameevent.specialization.CrittersGameEvent mCrittersSpecialization;
    private Coroutine mCrittersCoroutine;
    private int mGarbageBinUniqueId;
    private FeverModeController mFeverModeController;
    private bool mIsPausedByBuff;

    protected void OnDestroy()
    {
	    if (MonoSingleton<BuffModule>.IsInstantiated)
	    {
		    MonoSingleton<BuffModule>.Instance.BuffActivated -= OnBuffActivated;
		    MonoSingleton<BuffModule>.Instance.BuffDeactivated -= OnBuffDeactivated;
	    }

	    if (mCrittersCoroutine != null)
	    {
		    Deactivate();
	    }
    }
    
    // Use this for initialization
    void Start ()
    {
	    MonoSingleton<BuffModule>.Instance.BuffActivated += OnBuffActivated;
	    MonoSingleton<BuffModule>.Instance.BuffDeactivated += OnBuffDeactivated;

	    mFeverModeController = MonoSingleton<BuffModule>.Instance.FeverModeController;
	    
	    // This reads mCrittersSpecialization, so Initialize must be called before Start runs.
	    SpawnTargetTime = mCrittersSpecialization.crittersSpawnInterval;
    }

    public void Initialize(com.garrarel.conman.gameevent.type.GameEvent aTemplate)
    {
	    // Narrowing to a byte before the enum cast means only the id's low byte selects the event.
	    mCrittersGameEvent = (EGameEvent)(byte)aTemplate.referenceId;
	    mCrittersSpecialization = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.gameevent.specialization.CrittersGameEvent>(aTemplate.specializationId);
	    mGarbageBinUniqueId = GetComponent<GarbageBin>().FloorObject.UniqueId;
    }

    public void Activate()
    {
	    mCrittersCoroutine = StartCoroutine(SpawnCrittersCoroutine());
	    IsActive = true;
    }

    public void Deactivate()
    {
	    IsActive = false;
	    SpawnElapsedTime = 0.0f;
	    
	    if (mCrittersCoroutine == null)
		    return;
	    
	    StopCoroutine(mCrittersCoroutine);
    }
    
	private IEnumerator SpawnCrittersCoroutine()
	{
		TimeContext timeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);

		for (;;)
		{
			// Yielding first allows at most one timer step per frame; the waits below freeze the
			// timer without resetting it.
			yield return null;

			while (mFeverModeController.IsFeverModeActive)
			{
				yield return null;
			}

			while (mIsPausedByBuff)
			{
				yield return null;
			}

			SpawnElapsedTime += timeContext.DeltaTime;

			// With an interval of 5 and deltas of 0.02, launching happens around the 250th counted
			// frame, and any overshoot is discarded.
			if (SpawnElapsedTime >= SpawnTargetTime)
			{
				SpawnElapsedTime = 0.0f;

				ICrittersGameEvent gameEvent = (ICrittersGameEvent) MonoSingleton<GameEventModule>.Instance.LaunchGameEvent(mCrittersGameEvent, false, true);

				// The timer is already reset, so a failed launch waits another full interval.
				if (gameEvent == null)
					continue;

				gameEvent.OriginGarbageBinUniqueId = mGarbageBinUniqueId;
				gameEvent.OriginGarbageBinTransform = transform;
			}
		}
	}

	private void OnBuffActivated(int aReferenceIdentifier, double aMultiplier)
	{
		// Only the critters buff pauses spawning; other buffs are ignored.
		if ((EBuff)aReferenceIdentifier != EBuff.Critters)
			return;

		mIsPausedByBuff = true;
	}

	private void OnBuffDeactivated(int aReferenceIdentifier)
	{
		if ((EBuff)aReferenceIdentifier != EBuff.Critters)
			return;

		mIsPausedByBuff = false;
	}
}
