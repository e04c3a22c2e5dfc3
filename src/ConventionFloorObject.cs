using System;
using System.Collections.Generic;
using allalor.conman.input;
using com.garrarel.conman.booth.type;
using UnityEngine;

/// <summary>
/// An object standing on the convention floor grid (booth, decoration, bin, toilet). It keeps its
/// grid place and rotation, glides to the target position set by the level editor, tracks overlaps
/// with other floor objects, and runs its construction and repair through ConstructionAndRepair.
/// Times are in milliseconds, like the BoothData timestamps.
/// </summary>
public class ConventionFloorObject : MonoBehaviour, ICollisionDetectionHandler
{
	/// <summary>
	/// Set while a game event (e.g. a full garbage bin) points at this object.
	/// </summary>
	public bool m_GameEventTarget;

	private readonly List<ConventionFloorObject> mCollidingObjectList = new List<ConventionFloorObject>();
	private BoothController mBoothController;
	private ConstructionAndRepair mConstructionAndRepair;
	private Vector3 mTargetPosition;
	private Vector3 mBaseScale = Vector3.one;
	private byte mRotation;
	private bool mIsObjectPlaced;
	private bool mInputHooked;

	public event Action<ConventionFloorObject> OnCollisionChanged;
	public event Action<ConventionFloorObject> OnBoothBuilt;
	public event Action<ConventionFloorObject> OnBoothRepaired;
	public event Action<ConventionFloorObject> OnSelected;
	public event Action<ConventionFloorObject> OnClicked;

	#region Properties
	public AbstractBooth Template { get; set; }
	public int UniqueId { get; set; }
	public int ReferenceIdentifier { get; set; }
	public Vector2 GridPosition { get; private set; }
	public float LerpSpeed { get; set; }
	public bool IsInRepair { get; private set; }

	/// <summary>
	/// 0 = intact, 1 = destroyed (the complement of the booth's normalized health).
	/// </summary>
	public float Damage { get; set; }

	public BoothController BoothController
	{
		get { return mBoothController ?? (mBoothController = GetComponent<BoothController>()); }
	}

	private BoothProperties Properties
	{
		get
		{
			BoothController booth = BoothController;
			if (booth != null && booth.Properties != null)
			{
				return booth.Properties;
			}
			return GetComponentInChildren<BoothProperties>();
		}
	}

	/// <summary>
	/// Quarter turns clockwise (0-3); setting it turns the object.
	/// </summary>
	public byte Rotation
	{
		get { return mRotation; }
		set
		{
			mRotation = (byte)(value % 4);
			transform.localRotation = Quaternion.Euler(0f, 90f * mRotation, 0f);
		}
	}

	/// <summary>
	/// The footprint on the grid, with width and depth swapped on odd quarter turns.
	/// </summary>
	public Vector2 ActiveGridSize
	{
		get
		{
			BoothProperties properties = Properties;
			Vector2 size = properties != null ? properties.GridSize : Vector2.one;
			return mRotation % 2 == 0 ? size : new Vector2(size.y, size.x);
		}
	}

	public bool IsCollidingWithOtherObject
	{
		get { return mCollidingObjectList.Count > 0; }
	}

	public bool BoothIsLerpingToTargetPosition
	{
		get { return (transform.position - mTargetPosition).sqrMagnitude > 0.0001f; }
	}

	public bool IsBuilt
	{
		get
		{
			BoothController booth = BoothController;
			return booth != null && booth.SaveData != null && booth.SaveData.IsBuilt;
		}
	}

	public bool HasConstruction
	{
		get { return Template != null && Template.buildingTime > 0; }
	}

	/// <summary>
	/// Placing a new object (true) starts its construction, or builds it at once when it has none.
	/// </summary>
	public bool IsObjectPlaced
	{
		get { return mIsObjectPlaced; }
		set
		{
			mIsObjectPlaced = value;
			if (value && !IsBuilt)
			{
				StartConstruction();
			}
		}
	}

	public ConstructionAndRepair ConstructionAndRepair
	{
		get
		{
			if (mConstructionAndRepair == null)
			{
				mConstructionAndRepair = GetComponent<ConstructionAndRepair>() ?? gameObject.AddComponent<ConstructionAndRepair>();
				BoothProperties properties = Properties;
				BoothData data = BoothController != null ? BoothController.SaveData : null;
				mConstructionAndRepair.Initialize(data ?? new BoothData(),
					properties != null && properties.ConstructionContainer != null ? properties.ConstructionContainer : transform,
					properties != null && properties.ClickDetectorsList != null ? properties.ClickDetectorsList : new List<ClickDetector>(),
					properties != null && properties.ObjectsHiddenInConstructionList != null ? new List<GameObject>(properties.ObjectsHiddenInConstructionList) : new List<GameObject>());
			}
			return mConstructionAndRepair;
		}
	}

	public double RemainingConstructionTime
	{
		get { return IsBuilt || mConstructionAndRepair == null ? 0 : mConstructionAndRepair.RemainingTime; }
	}

	public double RemainingRepairTime
	{
		get { return IsInRepair && mConstructionAndRepair != null ? mConstructionAndRepair.RemainingTime : 0; }
	}
	#endregion

	#region Unity
	private void Awake()
	{
		mTargetPosition = transform.position;
		mBaseScale = transform.localScale;
	}

	private void Start()
	{
		HookInput();
	}

	private void Update()
	{
		if (!BoothIsLerpingToTargetPosition)
		{
			return;
		}
		// Without a lerp speed the object jumps to its target.
		transform.position = LerpSpeed > 0 ? Vector3.Lerp(transform.position, mTargetPosition, LerpSpeed * Time.deltaTime) : mTargetPosition;
		if (!BoothIsLerpingToTargetPosition)
		{
			transform.position = mTargetPosition;
		}
	}

	private void OnDestroy()
	{
		if (mConstructionAndRepair != null)
		{
			mConstructionAndRepair.WorkCompleted -= OnConstructionCompleted;
			mConstructionAndRepair.WorkCompleted -= OnRepairCompleted;
			mConstructionAndRepair.WorkProgressed -= OnRepairProgressed;
		}
		OnCollisionChanged = null;
		OnBoothBuilt = null;
		OnBoothRepaired = null;
		OnSelected = null;
		OnClicked = null;
	}
	#endregion

	#region Input and selection
	/// <summary>
	/// Routes presses on the booth's click detectors to OnClicked (the editor selects on the press and
	/// shows its menu on the release) and lets its collision detectors
	/// report overlaps here. Done once; the booth properties must be fetched before.
	/// </summary>
	private void HookInput()
	{
		BoothProperties properties = Properties;
		if (mInputHooked || properties == null)
		{
			return;
		}
		mInputHooked = true;

		if (properties.ClickDetectorsList != null)
		{
			foreach (ClickDetector detector in properties.ClickDetectorsList)
			{
				detector.SetTargetObject(gameObject);
				detector.OnTouchDownDetection += OnTouchDown;
			}
		}
		if (properties.CollisionDetectorsList != null)
		{
			foreach (ConventionFloorObjectCollisionDetection detector in properties.CollisionDetectorsList)
			{
				detector.Handler = this;
			}
		}
	}

	private void OnTouchDown(TouchInfo aTouchInfo)
	{
		RaiseOnClicked();
	}

	public void RaiseOnClicked()
	{
		if (OnClicked != null)
		{
			OnClicked(this);
		}
	}

	public void Select()
	{
		HookInput();
		if (OnSelected != null)
		{
			OnSelected(this);
		}
	}

	public void UnSelect()
	{
	}

	public void SetSelectionOrder(EInputSelectionOrder aOrder)
	{
		BoothProperties properties = Properties;
		if (properties == null || properties.ClickDetectorsList == null)
		{
			return;
		}
		properties.ClickDetectorsList.ForEach(detector => detector.SelectionOrder = aOrder);
	}

	public EInputSelectionOrder GetSelectionOrder()
	{
		BoothProperties properties = Properties;
		if (properties == null || properties.ClickDetectorsList == null || properties.ClickDetectorsList.Count == 0)
		{
			return default(EInputSelectionOrder);
		}
		return properties.ClickDetectorsList[0].SelectionOrder;
	}

	public void OnCollisionEntered(ConventionFloorObject aConventionFloorObject)
	{
		if (aConventionFloorObject == null || aConventionFloorObject == this || mCollidingObjectList.Contains(aConventionFloorObject))
		{
			return;
		}
		mCollidingObjectList.Add(aConventionFloorObject);
		RaiseCollisionChanged();
	}

	public void OnCollisionExited(ConventionFloorObject aConventionFloorObject)
	{
		if (mCollidingObjectList.Remove(aConventionFloorObject))
		{
			RaiseCollisionChanged();
		}
	}

	private void RaiseCollisionChanged()
	{
		if (OnCollisionChanged != null)
		{
			OnCollisionChanged(this);
		}
	}
	#endregion

	#region Placement
	/// <summary>
	/// Sets the grid cell and the world point the object glides to.
	/// </summary>
	public void SetPosition(Vector2 aGridPosition, Vector3 aWorldPosition)
	{
		GridPosition = aGridPosition;
		mTargetPosition = aWorldPosition;
	}

	/// <summary>
	/// Puts the object back where the edit started, at once.
	/// </summary>
	public void RevertPosition(Vector2 aGridPosition, Vector3 aWorldPosition, byte aRotation)
	{
		Rotation = aRotation;
		GridPosition = aGridPosition;
		mTargetPosition = aWorldPosition;
		transform.position = aWorldPosition;
		if (BoothController != null)
		{
			BoothController.OnRotation();
		}
	}

	public void RotateClockwise()
	{
		Rotation = (byte)(mRotation + 1);
		if (BoothController != null)
		{
			BoothController.OnRotation();
		}
	}

	/// <summary>
	/// A short bounce when the booth sells something.
	/// </summary>
	public void OnSalePerformed()
	{
		Vector3 scale = mBaseScale;
		DG.Tweening.TweenSettingsExtensions.OnComplete(DG.Tweening.ShortcutExtensions.DOScale(transform, scale * 1.1f, 0.1f),
			() => DG.Tweening.ShortcutExtensions.DOScale(transform, scale, 0.1f));
	}
	#endregion

	#region Construction and repair
	/// <summary>
	/// Restores the construction state of a saved object: a construction whose end has passed
	/// completes now, one still running resumes with the time left.
	/// </summary>
	public void SetupFromSaveData(BoothData aBoothData)
	{
		mIsObjectPlaced = true;
		HookInput();
		if (aBoothData.IsBuilt)
		{
			return;
		}

		ConstructionAndRepair.WorkCompleted += OnConstructionCompleted;
		double remaining = aBoothData.ConstructionEndTimestamp - TimeModule.Instance.ServerTimestamp;
		if (remaining <= 0)
		{
			OnConstructionCompleted();
			return;
		}
		ConstructionAndRepair.StartConstruction(remaining);
	}

	private void StartConstruction()
	{
		BoothData data = BoothController.SaveData;
		if (!HasConstruction)
		{
			data.IsBuilt = true;
			RaiseBoothBuilt();
			return;
		}

		data.ConstructionStartTimestamp = TimeModule.Instance.ServerTimestamp;
		data.ConstructionEndTimestamp = data.ConstructionStartTimestamp + Template.buildingTime * 1000.0;
		ConstructionAndRepair.WorkCompleted += OnConstructionCompleted;
		ConstructionAndRepair.StartConstruction(data.ConstructionEndTimestamp - data.ConstructionStartTimestamp);
	}

	public void SpeedUpConstruction()
	{
		if (IsBuilt)
		{
			return;
		}
		if (mConstructionAndRepair == null)
		{
			OnConstructionCompleted();
			return;
		}
		mConstructionAndRepair.EndWork();
	}

	private void OnConstructionCompleted()
	{
		if (mConstructionAndRepair != null)
		{
			mConstructionAndRepair.WorkCompleted -= OnConstructionCompleted;
		}
		BoothController.SaveData.IsBuilt = true;
		RaiseBoothBuilt();
	}

	private void RaiseBoothBuilt()
	{
		BelmeZa.Messenger.Broadcast(EMessengerMessage.BoothConstructionCompleted);
		if (OnBoothBuilt != null)
		{
			OnBoothBuilt(this);
		}
	}

	/// <summary>
	/// Starts the repair the booth scheduled in its save data (RepairStart/EndTimestamp); health
	/// climbs from its current value to full while it runs.
	/// </summary>
	public void Repair()
	{
		if (IsInRepair)
		{
			RefreshRepairTime();
			return;
		}

		BoothData data = BoothController.SaveData;
		IsInRepair = true;
		BoothController.OnStartRepair();
		ConstructionAndRepair.StartingProgress = BoothController.Health != null ? BoothController.Health.NormalizedHealth : 0f;
		ConstructionAndRepair.WorkProgressed += OnRepairProgressed;
		ConstructionAndRepair.WorkCompleted += OnRepairCompleted;

		double remaining = data.RepairEndTimestamp - TimeModule.Instance.ServerTimestamp;
		if (remaining <= 0)
		{
			OnRepairCompleted();
			return;
		}
		ConstructionAndRepair.StartRepair(remaining);
	}

	/// <summary>
	/// Takes up a new repair schedule (after more damage) without restarting the work zone.
	/// </summary>
	public void RefreshRepairTime()
	{
		if (!IsInRepair)
		{
			return;
		}
		ConstructionAndRepair.StartingProgress = BoothController.Health != null ? BoothController.Health.NormalizedHealth : 0f;
		ConstructionAndRepair.RemainingTime = BoothController.SaveData.RepairEndTimestamp - TimeModule.Instance.ServerTimestamp;
	}

	public void SpeedUpRepairs()
	{
		if (!IsInRepair)
		{
			return;
		}
		ConstructionAndRepair.EndWork();
	}

	private void OnRepairProgressed()
	{
		if (IsInRepair)
		{
			BoothController.SetRepairProgress(ConstructionAndRepair.CurrentProgress);
		}
	}

	private void OnRepairCompleted()
	{
		if (mConstructionAndRepair != null)
		{
			mConstructionAndRepair.WorkProgressed -= OnRepairProgressed;
			mConstructionAndRepair.WorkCompleted -= OnRepairCompleted;
		}
		IsInRepair = false;
		BoothController.FullyRepairBooth();
		BoothController.SaveData.NormalizedHealth = 1f;
		BoothController.OnCompleteRepair();
		if (OnBoothRepaired != null)
		{
			OnBoothRepaired(this);
		}
	}

	public void CreateRepairZone(bool aIsPersistant)
	{
		ConstructionAndRepair.CreateRepairZone(aIsPersistant);
	}

	public void DestroyRepairZone()
	{
		ConstructionAndRepair.DestroyWorkZone();
	}
	#endregion
}
