/*
 * Keeps a camera on a fixed line toward its target and lets the player change the distance with a
 * two-finger pinch. Input, SetDistance and the zoom coroutine change a target offset, which is
 * clamped between MinDistance and MaxDistance. LateUpdate eases the current offset toward that
 * target and places the camera that far behind the target along the direction fixed in Start. Zoom
 * stays off until the user level reaches the unlock level, and then an experience listener turns
 * it on once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleRpgCamera : MonoBehaviour
{
	public Camera Camera = null;
	public SimpleRpgCameraTarget CameraTarget = null;
	public float TargetDistance = 0;
	public bool InvertZoom = false;
	public float MinDistance = 600;
	public float MaxDistance = 1800;
	public bool AllowZoom = true;
	public float DesktopZoomSpeed = 1000f;
	public float MobileZoomSpeed = 150f;

	public float ZoomSpeed
	{
		// MobileZoomSpeed can be changed at runtime through the cheat registered in Start.
		get { return Application.isMobilePlatform ? MobileZoomSpeed : DesktopZoomSpeed; }
	}

	private bool mUpdateTargetBounds = false;
	private float mCurrentOffset = 0;
	private float mTargetOffset = 0;
	private Vector3 mForward;

	private float mLastTouchDistance = 0f;

	private void Start()
	{
		BelmeZa.MonoSingleton<CheatModule>.Instance.AddCheat(new InputCheat("Mobile speed", ChangeMobileSpeed, string.Empty+MobileZoomSpeed), ECheatCategory.Convention);
		CameraTarget.AttachSimpleCamera(this);
		// Clamping raises the initial zero target offset to MinDistance, so with the defaults the
		// camera first eases out to 600 units.
		ClampMinMaxTargetDistance();
		CameraUtil.Prepare();
		AllowZoom = (BelmeZa.MonoSingleton<InventoryModule>.Instance.UserLevel >= BelmeZa.MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForCameraZoom);
		if (!AllowZoom)
		{
			BelmeZa.MonoSingleton<InventoryModule>.Instance.ExperienceChanged += OnExperienceChanged;
		}

		// The view direction is taken only here, and every later position lies on this line, so a
		// moving target carries the camera along without turning it.
		mForward = (CameraTarget.transform.position - transform.position).normalized;
		transform.forward = mForward;
	}

	private void ChangeMobileSpeed(string newSpeed)
	{
		// int.Parse throws on text that is not an integer, for example "150.5".
		MobileZoomSpeed = int.Parse(newSpeed);
	}
	
	private void Update()
	{
		if (!CameraTarget)
		{
			return;
		}

		CameraUtil.RecalculateCameraBounds();
		if (AllowZoom)
		{
			ZoomInputUpdate();
		}
	}

	private Vector3 OffsetToPosition(float offset)
	{
		return CameraTarget.transform.position - (offset * mForward);
	}
	
	private void LateUpdate()
	{
		if (!CameraTarget)
		{
			return;
		}

		mTargetOffset = Mathf.Abs(mTargetOffset);
		mCurrentOffset = Mathf.Abs(mCurrentOffset);

		// Once both bound points on one axis are in view and the target lies farther out than the
		// current offset, the target is pulled back to the current offset, which stops any further
		// zoom-out.
		if (MaxZoomOutReached() && Vector3.Distance(OffsetToPosition(mCurrentOffset), CameraTarget.transform.position) < Vector3.Distance(OffsetToPosition(mTargetOffset), CameraTarget.transform.position))
		{
			mTargetOffset = mCurrentOffset;
		}
		// Mathf.Lerp clamps t to 1. At 60 fps, t is 1000 * 0.016 = 16 on desktop and 150 * 0.016 =
		// 2.4 on mobile, so the offset reaches its target in one frame.
		mCurrentOffset = Mathf.Lerp(mCurrentOffset, mTargetOffset, ZoomSpeed * Time.deltaTime);
		// Only a positive gap counts here, so this extra recalculation happens while zooming in
		// but not while zooming out.
		if (mCurrentOffset - mTargetOffset > 0.1f)
		{
			CameraUtil.RecalculateCameraBounds();
		}
		transform.position = OffsetToPosition(mCurrentOffset);
		if (!mUpdateTargetBounds)
		{
			return;
		}
		// Target bounds are refreshed after the first placement, and the camera is placed again so
		// its final position follows any target move made by that call.
		CameraTarget.UpdateTargetBounds();
		mUpdateTargetBounds = false;
		transform.position = OffsetToPosition(mCurrentOffset);
	}

	public void ToggleZoom(bool aIsEnabled)
	{
		// Without an inventory instance the level check is skipped and the request is applied as
		// given.
		if (BelmeZa.MonoSingleton<InventoryModule>.IsInstantiated)
		{
			if (BelmeZa.MonoSingleton<InventoryModule>.Instance.UserLevel < BelmeZa.MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForCameraZoom)
			{
				return;
			}
		}
		AllowZoom = aIsEnabled;
	}

	public void StartConvention()
	{

	}

	private void OnExperienceChanged()
	{
		if (BelmeZa.MonoSingleton<InventoryModule>.Instance.UserLevel < BelmeZa.MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForCameraZoom)
		{
			return;
		}
		// The listener removes itself once the level is reached, so zoom is unlocked only once.
		BelmeZa.MonoSingleton<InventoryModule>.Instance.ExperienceChanged -= OnExperienceChanged;
		AllowZoom = true;
	}

	public void StartZoomingInOnTarget(float targetZoomPercentage, float zoomTime, System.Action Callback)
	{
		if (CameraTarget != null)
		{
			StartCoroutine(ZoomInOnTarget(targetZoomPercentage, zoomTime, Callback));
		}
	}

	public void Refresh()
	{
		ClampMinMaxTargetDistance();
		mUpdateTargetBounds = true;
	}

	IEnumerator ZoomInOnTarget(float targetZoomPercentage, float zoomTime, System.Action Callback)
	{
		bool oldAllowZoomValue = AllowZoom;
		AllowZoom = false;
		// The percentage maps linearly between the limits; with the defaults, 0.25 gives 600 +
		// 0.25 * 1200 = 900.
		float endDistance = MinDistance + targetZoomPercentage * (MaxDistance - MinDistance);
		float initDistance = Mathf.Abs(mCurrentOffset);
		float startTime = Time.time;
		// The loop runs only while the camera is more than half a unit beyond the goal, so a goal
		// at or beyond the current offset ends at once. Player zoom stays off until the goal is
		// reached, and then Callback is invoked.
		while (mCurrentOffset - endDistance > 0.5f)
		{
			mCurrentOffset = mTargetOffset = Mathf.Lerp(initDistance, endDistance, (Time.time - startTime) / zoomTime);
			yield return new WaitForFixedUpdate();
		}
		AllowZoom = oldAllowZoomValue;
		Callback();
	}

	private void ZoomInputUpdate()
	{
		float direction = GetScrollDirection();

		if (direction.ApproximatesTo(0f))
		{
			return;
		}

		mUpdateTargetBounds = true;
		// Each pinch step moves the target by one whole ZoomSpeed. Spreading the fingers gives
		// direction 1, so with InvertZoom off the offset falls by 150 on mobile and the camera
		// moves closer.
		float change = direction * ZoomSpeed * (InvertZoom ? 1 : -1);
		mTargetOffset += change;
		ClampMinMaxTargetDistance();
	}

    private float GetScrollDirection()
	{
		// Any touch count other than two resets the stored spacing, so each new pinch starts from
		// its own finger distance.
		if (Input.touchCount != 2)
		{
			mLastTouchDistance = 0f;
			return 0f;
		}

		var t0 = Input.GetTouch(0);
		var t1 = Input.GetTouch(1);

		//make sure both touches are related to the moves, not the end or start of the move
		if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began || (t0.phase != TouchPhase.Moved && t1.phase != TouchPhase.Moved))
		{
			return 0f;
		}

		//calculate the distance of the now known move
		float moveDistance = Vector2.Distance(t0.position, t1.position);

		// A stored spacing near zero means the pinch has just started, so this frame records its
		// spacing and produces a change of zero.
		if(mLastTouchDistance <= 0.05f)
		{
			mLastTouchDistance = moveDistance;
		}

		float endDistance = moveDistance - mLastTouchDistance;

		mLastTouchDistance = moveDistance;

		Debug.Log("moveDistance : " + moveDistance + "\nendDistance : " + endDistance + "\n LastDistance : " + mLastTouchDistance);

		// Changes under 20 pixels in a frame are ignored. For example, spacing that goes from 300
		// to 325 gives 25 and returns 1.
		if(Mathf.Abs(endDistance) < 20)
		{
			return 0f;
		}
			
		return endDistance > 0 ? 1 : -1;
	}

	private void ClampMinMaxTargetDistance()
	{
		mTargetOffset = Mathf.Clamp(mTargetOffset, MinDistance, MaxDistance);
	}

	public void SetDistance(float distance)
	{
		mCurrentOffset = (mTargetOffset = distance);
		ClampMinMaxTargetDistance();
		mUpdateTargetBounds = true;
	}

	/// <summary>
	/// Zoom-out counts as maxed when both horizontal or both vertical bound points from CameraUtil
	/// are in view.
	/// </summary>
	private static bool MaxZoomOutReached()
	{
		return (CameraUtil.RightPointIsInCameraView && CameraUtil.LeftPointIsInCameraView)
			   || (CameraUtil.TopPointIsInCameraView && CameraUtil.BottomPointIsInCameraView);
	}
}
