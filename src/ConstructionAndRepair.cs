/*
 * Runs a timed construction or repair on a booth. Initialize must come first: the start, end and
 * zone methods log an error and do nothing without it. A start method sets RemainingTime, builds
 * wall pieces around each box collider of the click detectors, and registers for updates and
 * app-resume events. OnUpdate then counts RemainingTime down, scaled by ProgressBuff and by 1000
 * per unit of DeltaTime. RefreshProgress drives the slider and the WorkProgressed event, and calls
 * EndWork once time reaches zero. On resume, RemainingTime is recomputed from the server timestamp
 * and the job's end timestamp in BoothData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using allalor.conman.input;
using UnityEngine;
using UnityEngine.UI;

public class ConstructionAndRepair : MonoBehaviour, IUpdatable
{	
	/// <summary>
	/// None means no job is running; ProgressEnabled is then false and TotalTime is 0.
	/// </summary>
	private enum EConstructionAndRepairState
	{
		None,
		Construction,
		Repair
	}

	private BoothData mBoothData;

	private List<ClickDetector> mClickDetectorList;

	private List<GameObject> mObjectHiddenInConstructionList;

	private bool mInitialized;

	private Transform mContainer;

	private GameObject mWorkZoneGameObject;

	private GameObject mProgressSliderGameObject;

	private Slider mProgressSlider;

	/// <summary>
	/// When true, EndWork leaves the work zone standing; only CreateRepairZone(true) sets it, and
	/// DestroyWorkZone clears it.
	/// </summary>
	private bool mIsPersistant;

	private TimeContext mTimeContext;

	public double RemainingTime { get; set; }

	/// <summary>
	/// Multiplies the countdown rate; at 2 a job finishes in half the real time, at 0 it stalls.
	/// </summary>
	public float ProgressBuff = 1.0f;

    public event Action WorkStarted;

	public event Action WorkProgressed;

	public event Action WorkCompleted;

	private EConstructionAndRepairState mState;

	/// <summary>
	/// The full length of the current job, taken from the BoothData start and end timestamps that
	/// match mState.
	/// </summary>
	private double TotalTime
	{
		get
		{
			switch (mState)
			{
				case EConstructionAndRepairState.Construction:
					return mBoothData.ConstructionEndTimestamp - mBoothData.ConstructionStartTimestamp;

				case EConstructionAndRepairState.Repair:
					return mBoothData.RepairEndTimestamp - mBoothData.RepairStartTimestamp;

				default:
					return 0.0;
			}
		}
	}

	/// <summary>
	/// The fraction of the job already done; for example a total of 10000 with 2500 remaining gives
	/// 0.75. A TotalTime of 0 follows double division rules and yields NaN or infinity rather than
	/// throwing.
	/// </summary>
	public double NormalizedTime => (TotalTime - RemainingTime) / TotalTime;

	/// <summary>
	/// Only repairs pause while GameEvent1 is active; construction keeps progressing.
	/// </summary>
	private bool ConstrainedByInvasion => (mState == EConstructionAndRepairState.Repair) && (GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent1));

	private bool ProgressEnabled => mInitialized && (mState != EConstructionAndRepairState.None) && !ConstrainedByInvasion;

	public float StartingProgress { get; set; }

	/// <summary>
	/// Maps elapsed time onto the part of the bar not yet filled; StartingProgress 0.4 at
	/// NormalizedTime 0.5 gives 0.4 + 0.6 × 0.5 = 0.7. StartConstruction resets it to 0, while
	/// repairs use whatever value was last set.
	/// </summary>
	public float CurrentProgress => StartingProgress +
	                                (1f - StartingProgress) * (float)NormalizedTime;


	/// <summary>
	/// Stores the references used by the zone builders and fetches the General time context; it
	/// returns this so the call can be chained after AddComponent.
	/// </summary>
	public ConstructionAndRepair Initialize(BoothData aBoothData,
	                                        Transform aContainer,
	                                        List<ClickDetector> aClickDetectorList,
	                                        List<GameObject> aObjectHiddenInConstructionList)
	{
		mBoothData = aBoothData;
		mContainer = aContainer;
		mClickDetectorList = aClickDetectorList;
		mObjectHiddenInConstructionList = aObjectHiddenInConstructionList;

		mInitialized = true;

		mTimeContext = TimeModule.Instance.GetTimeContext(ETimeContext.General);

		return this;
	}

	/// <summary>
	/// Each manager is touched only if IsInstantiated reports that it still exists, so teardown
	/// order does not matter.
	/// </summary>
	private void OnDestroy()
	{
		if (ApplicationManager.IsInstantiated)
		{
			ApplicationManager.Instance.ApplicationResumed -= OnApplicationResumed;
		}

		if (UpdateManager.IsInstantiated)
		{
			UpdateManager.Instance.Unregister(this);
		}

		if (BelmeZa.PoolManager.IsInstantiated)
		{
			PoolManager.Instance.GeneralPool.ReleaseInstance(mProgressSliderGameObject);
		}
	}

	public void OnUpdate()
	{
		if (!ProgressEnabled)
		{
			return;
		}

		// For example DeltaTime 0.016 at ProgressBuff 1.5 removes 24 from RemainingTime.
		RemainingTime -= mTimeContext.DeltaTime * ProgressBuff * 1000;

		RefreshProgress();
	}

	private void OnApplicationResumed()
	{
		if (!ProgressEnabled)
		{
			return;
		}

		// Resyncs to the server clock instead of trusting local frame time across a pause;
		// ProgressBuff is not applied to this recomputed value.
		RemainingTime = (mState == EConstructionAndRepairState.Construction
			                ? mBoothData.ConstructionEndTimestamp
			                : mBoothData.RepairEndTimestamp) -
		                TimeModule.Instance.ServerTimestamp;

		RefreshProgress();
	}

	private void RefreshProgress()
	{
		var value = CurrentProgress;

		if (mProgressSlider)
		{
			mProgressSlider.value = value;
		}

		// Listeners are not told about progress that is still within 0.000001 of zero.
		if ((WorkProgressed != null) && !value.ApproximatesTo(0f, 0.000001f))
		{
			WorkProgressed();
		}

		// Ends the job from whichever caller refreshed: the per-frame update, the resume handler
		// or StartWork.
		if (RemainingTime <= 0)
		{
			EndWork();
		}
	}

	public void StartConstruction(double aRemainingTime)
	{
		if (!mInitialized)
		{
			LogNotInitialized();
			return;
		}

		StartingProgress = 0f;
		RemainingTime = aRemainingTime;

		// A non-positive time returns before any state, zone or slider exists, so nothing starts
		// and WorkStarted does not fire.
		if (RemainingTime <= 0)
		{
			return;
		}

		mState = EConstructionAndRepairState.Construction;

		CreateConstructionZone();

		// The pooled slider is parented to this booth 3.5 units up; EndWork or OnDestroy returns
		// it to the pool.
		mProgressSliderGameObject = PoolManager.Instance.GeneralPool.GetInstance(ResourceModule.Instance.Booth.GetProgressSliderRData());
		mProgressSliderGameObject.transform.SetParent(transform, true);
		mProgressSliderGameObject.transform.localPosition = Vector3.up * 3.5f;

		mProgressSlider = mProgressSliderGameObject.GetComponentInChildren<Slider>();

		StartWork();
	}

	public void StartRepair(double aRemainingTime)
	{
		if (!mInitialized)
		{
			LogNotInitialized();
			return;
		}

		RemainingTime = aRemainingTime;

		if (RemainingTime <= 0)
		{
			return;
		}

		mState = EConstructionAndRepairState.Repair;
		// The zone is not persistent, so EndWork removes it when the repair finishes.
		CreateRepairZone(false);

		StartWork();
	}

	/// <summary>
	/// Only sets RemainingTime: no state change, zone, registration or events follow, so nothing
	/// counts down.
	/// </summary>
	public void StartFakeRepair(double aRemainingTime)
	{
		if (!mInitialized)
		{
			LogNotInitialized();
			return;
		}

		RemainingTime = aRemainingTime;
	}

	private void StartWork()
	{
		// The first refresh sets the slider to its starting value before per-frame updates begin.
		RefreshProgress();

		UpdateManager.Instance.Register(this);
		ApplicationManager.Instance.ApplicationResumed += OnApplicationResumed;

		if (WorkStarted != null)
		{
			WorkStarted();
		}
	}

	public void EndWork()
	{
		if (!mInitialized)
		{
			LogNotInitialized();
			return;
		}

		RemainingTime = 0;
		ApplicationManager.Instance.ApplicationResumed -= OnApplicationResumed;
		UpdateManager.Instance.Unregister(this);

		if (mProgressSliderGameObject)
		{
			PoolManager.Instance.GeneralPool.ReleaseInstance(mProgressSliderGameObject);
			mProgressSliderGameObject = null;
			mProgressSlider = null;
		}

		// DestroyWorkZone re-shows hidden objects only while mState is still Construction, so it
		// must run before mState is reset below.
		if (!mIsPersistant)
		{
			DestroyWorkZone();
		}

		mState = EConstructionAndRepairState.None;

		// Fires last, so listeners see the job already reset to None with no slider left.
		if (WorkCompleted != null)
		{
			WorkCompleted();
		}
	}

	public void CreateConstructionZone()
	{
		if (!mInitialized)
		{
			LogNotInitialized();
			return;
		}

		// Pieces are placed by local positions under this parent, which starts at the booth's
		// world position inside mContainer.
		mWorkZoneGameObject = new GameObject("Construction Box");
		mWorkZoneGameObject.transform.SetParent(mContainer, true);
		mWorkZoneGameObject.transform.position = transform.position;

		mClickDetectorList.ForEach(detector => detector.GetComponents<BoxCollider>().ToList().ForEach(CreateConstructionBox));
		// The booth's regular visuals stay hidden until DestroyWorkZone runs during a construction
		// job.
		mObjectHiddenInConstructionList.ForEach(go => go.SetActive(false));

		// Resetting rotation after the pieces are placed aligns the whole zone with the
		// container's axes.
		mWorkZoneGameObject.transform.localRotation = Quaternion.identity;
	}

	public void CreateRepairZone(bool aIsPersistant)
	{
		if (!mInitialized)
		{
			LogNotInitialized();
			return;
		}

		mIsPersistant = aIsPersistant;

		mWorkZoneGameObject = new GameObject("Repair Box");
		mWorkZoneGameObject.transform.SetParent(mContainer, true);
		mWorkZoneGameObject.transform.position = transform.position;

		mClickDetectorList.ForEach(detector => detector.GetComponents<BoxCollider>().ToList().ForEach(CreateRepairBox));

		mWorkZoneGameObject.transform.localRotation = Quaternion.identity;
	}

	public void DestroyWorkZone()
	{
		if (!mInitialized)
		{
			LogNotInitialized();
			return;
		}

		if (mState == EConstructionAndRepairState.Construction)
		{
			mObjectHiddenInConstructionList.ForEach(go => go.SetActive(true));
		}

		mIsPersistant = false;
		Destroy(mWorkZoneGameObject);
	}

	private void CreateConstructionBox(BoxCollider aCollider)
	{
		CreateWorkBox(aCollider, ResourceModule.Instance.Booth.GetConstructionWallRData());

		// The roof sits over the collider's center offset by its transform, flattened to ground
		// height.
		var roofPosition = aCollider.center + aCollider.transform.localPosition;
		roofPosition.y = 0;

		CreateConstructionRoof(mWorkZoneGameObject.transform, roofPosition, aCollider.size);
	}

	private static void CreateConstructionRoof(Transform aParent, Vector3 aPosition, Vector3 aSize)
	{
		var part = CreatePart(ResourceModule.Instance.Booth.GetConstructionRoofRData(), "Roof", aParent, aPosition);

		// The footprint is rounded up to whole units, so a 2.3 × 1.6 collider gets a 3 × 2 roof.
		part.transform.localScale = new Vector3(Mathf.CeilToInt(aSize.x), 1, Mathf.CeilToInt(aSize.z));

		// A carving obstacle cuts the roof's footprint out of the navmesh so agents path around
		// the site.
		var obstacle = part.AddComponent<NavMeshObstacle>();
		obstacle.carving = true;
	}

	private void CreateRepairBox(BoxCollider aCollider)
	{
		CreateWorkBox(aCollider, ResourceModule.Instance.Booth.GetRepairWallRData());
	}

	private void CreateWorkBox(BoxCollider aCollider, RData aWallRData)
	{
		// North and South walls sit at center x ± ceil(size.x)/2 and are sized by ceil(size.z);
		// East and West walls sit at center z ∓ ceil(size.z)/2 and are sized by ceil(size.x). For
		// example size.x 3.2 rounds to 4, which puts the walls 2 units from the center.
		CreateWall(aWallRData, "North Wall", mWorkZoneGameObject.transform, new Vector3(aCollider.center.x + aCollider.transform.localPosition.x + (Mathf.CeilToInt(aCollider.size.x) / 2f), 0, aCollider.center.z + aCollider.transform.localPosition.z), new Vector3(Mathf.CeilToInt(aCollider.size.z), -90, 0), 0);
		CreateWall(aWallRData, "South Wall", mWorkZoneGameObject.transform, new Vector3(aCollider.center.x + aCollider.transform.localPosition.x - (Mathf.CeilToInt(aCollider.size.x) / 2f), 0, aCollider.center.z + aCollider.transform.localPosition.z), new Vector3(Mathf.CeilToInt(aCollider.size.z), 90, 0), 0);

		CreateWall(aWallRData, "East Wall", mWorkZoneGameObject.transform, new Vector3(aCollider.center.x + aCollider.transform.localPosition.x, 0, aCollider.center.z + aCollider.transform.localPosition.z - (Mathf.CeilToInt(aCollider.size.z) / 2f)), new Vector3(Mathf.CeilToInt(aCollider.size.x), 0, 1), 1);
		CreateWall(aWallRData, "West Wall", mWorkZoneGameObject.transform, new Vector3(aCollider.center.x + aCollider.transform.localPosition.x, 0, aCollider.center.z + aCollider.transform.localPosition.z + (Mathf.CeilToInt(aCollider.size.z) / 2f)), new Vector3(Mathf.CeilToInt(aCollider.size.x), 180, 1), 1);
	}

	private static void CreateWall(RData aRData, string aName, Transform aParent, Vector3 aPosition, Vector3 aSize, int aType)
	{
		// SetBoxSize receives only the first two vector components (the rounded length, then -90,
		// 90, 0 or 180) plus the type, which is 0 for North and South and 1 for East and West.
		var part = CreatePart(aRData, aName, aParent, aPosition);

		part.GetComponent<BoothWall>().SetBoxSize(aSize.x, aSize.y, aType);
	}

	private static GameObject CreatePart(RData aRData, string aName, Transform aParent, Vector3 aPosition)
	{
		var part = Instantiate((GameObject)aRData.target);
		part.name = aName;
		// The part is parented keeping its world pose, then moved to the given position in parent
		// space.
		part.transform.SetParent(aParent, true);
		part.transform.localPosition = aPosition;

		return part;
	}

	private static void LogNotInitialized()
	{
		Debug.LogError("You must first call ConstructionAndRepair:Initialize.");
	}
}
