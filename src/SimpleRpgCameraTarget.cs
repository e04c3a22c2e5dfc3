/*
 * Moves a camera target over the y = 0 ground plane in response to drags, followed transforms and
 * requested destinations, and keeps it inside a quadrilateral built from the level editor grid
 * corners. The InputManager handlers drag the transform directly and leave a release velocity
 * behind. LateUpdate then applies following or an inertial glide, and finally eases toward
 * TargetPosition. Every move goes through MoveTarget, which clamps through TargetBounds.
 * AttachSimpleCamera and SetupTargetBounds must both run before LateUpdate does anything, and
 * UpdateTargetBounds fills in the actual vertices.
 */
using allalor.conman.input;
using BelmeZa;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SimpleRpgCameraTarget : MonoBehaviour
{
	public SimpleRpgCamera m_SimpleCamera;
	
	private const float m_GroundY = 0f;
	
    public float m_SelectionRadius = 3f;
    public float DragRatioMultiplier = 1f;
    public float m_Friction = 5f;
    public float m_MinimalVelocity = 0.1f;
    public float m_DragDeltaMultiplier = 3f;
    public float m_ReleaseDeltaMultiplier = 0.5f;
    public float m_StartFollowDelayByDistance = 0.015f;
    public float m_MinimalStartFollowDelay = 0.2f;
    public bool BlockInput;
    public bool m_AllowSelection = false;

    public bool drawGizmos;

    /// <summary>
    /// Nesting depth of DisableCameraControl calls. For example, Disable, Disable, Enable leaves it
    /// at 1 with input still off, and a second Enable brings it to 0 and subscribes again.
    /// </summary>
    private int lockedCameraInputCount = 0;

    private bool mInitialized = false;
    private bool mControlEnabled = false;

    private Transform mFollowedTransform = null; // Transform that camera is following at the moment
    private Vector3 TargetPosition;

    /// <summary>
    /// World-space offset added once per frame, not scaled by deltaTime, while gliding after a
    /// release.
    /// </summary>
    private Vector3 mVelocity = Vector3.zero;

    private readonly Vector3 mCameraCenter = Vector3.zero;
    /// <summary>
    /// Normal up at distance 0, so this is the y = 0 plane that ScreenToWorldPoint projects onto.
    /// </summary>
    private Plane mGroundPlane = new Plane(Vector3.up, m_GroundY); // Plane that lies on XZ and represents ground
	private TargetBounds targetBounds;
	/// <summary>
	/// Unit directions along the grid diagonals, used to pull the bound vertices inward; they are
	/// filled by SetupTargetBounds.
	/// </summary>
	private Vector3 worldDown;
	private Vector3 worldRight;
	private Vector3 worldUp;
	private Vector3 worldLeft;
    public bool IsBeingDragged { get; private set; }
	
    public Camera Camera { get { return m_SimpleCamera.Camera; } }
	
    private void Awake()
    {
        // OnSaveStateUnloaded removes this subscription itself, so it fires once.
        MonoSingleton<SaveModule>.Instance.SaveStateUnloaded += OnSaveStateUnloaded;
        TargetPosition = transform.position;
    }

    private void Start()
    {
        EnableCameraControl();
    }

    private void OnDestroy()
    {
        DisableCameraControl();

        CameraUtil.CameraTarget = null;
    }

    private void LateUpdate()
    {
        // Nothing moves until AttachSimpleCamera sets mInitialized and SetupTargetBounds creates
        // targetBounds.
        if (!mInitialized || (targetBounds == null))
            return;

        if (mFollowedTransform != null)
        {
			// Eases toward the clamped followed position while at least 0.05 away, then snaps onto
			// it. At 60 fps the factor 5 * deltaTime is about 0.083, so each frame closes roughly
			// 8% of the gap.
			Vector3 contraint = targetBounds.Contraint(mFollowedTransform.position);
			MoveTarget(Vector3.Distance(transform.position, contraint) >= 0.05f  ? Vector3.Lerp(transform.position, contraint, 
				                                Time.deltaTime * 5f) : contraint);
        }
        else
		{
			// While a finger is down, OnInputHeld moves the target directly, so the glide waits
			// for the release.
			if (!MonoSingleton<InputManager>.Instance.IsTouchingScreen()) 
			{
				if (mVelocity.magnitude >= m_MinimalVelocity)
				{
					MoveTarget(transform.position + mVelocity);
					// With m_Friction 5 and deltaTime 0.02 the velocity loses 10% per frame, and
					// once it falls below m_MinimalVelocity it is zeroed in the else branch.
					mVelocity = Vector3.Lerp(mVelocity, Vector3.zero, m_Friction * Time.deltaTime);
				}
				else
				{
					mVelocity = Vector3.zero;
				}
			}
        }
            
        Vector3 curPosition = Vector3.Lerp(transform.position, TargetPosition, 5f * Time.deltaTime);
        Vector3 distance = curPosition - transform.position;
		// TargetPosition is left as the goal until the remaining step is 0.005 or less, and is
		// then replaced by the clamped current position. After a drag or follow, TargetPosition
		// already equals the position, so this step moves nothing.
		MoveTarget(transform.position + distance, distance.magnitude <= 0.005f);
    }
	
	/// <summary>
	/// Creates an empty bounds object. While it has fewer than two vertices, Contraint only
	/// flattens positions to y 0.
	/// </summary>
	public void SetupTargetBounds()
	{
		Vector3 top = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.TopGridCornerPosition;
		Vector3 bottom = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.BottomGridCornerPosition;
		Vector3 left = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.LeftGridCornerPosition;
		Vector3 right = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.RightGridCornerPosition;

		worldUp = top - bottom;
		worldUp = worldUp.normalized;
		worldDown = -worldUp;

		worldRight = right - left;
		worldRight = worldRight.normalized;
		worldLeft = -worldRight;

		targetBounds = new TargetBounds();
	}

    public void UpdateTargetBounds()
	{
		if (!BelmeZa.MonoSingleton<ConventionEditorModule>.IsInstantiated)
		{
			return;
		}
		
		if (MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance == null)
			return;
		if (targetBounds == null)
			return;
		
		Vector3 top = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.TopGridCornerPosition;
		Vector3 bottom = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.BottomGridCornerPosition;
		Vector3 left = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.LeftGridCornerPosition;
		Vector3 right = MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.RightGridCornerPosition;
		
        Vector3 topInViewPort = m_SimpleCamera.Camera.WorldToViewportPoint(top);
		Vector3 bottomInViewPort = m_SimpleCamera.Camera.WorldToViewportPoint(bottom);
		Vector3 worldToScreenVectorDeltaY = top - bottom;
		Vector3 diffInScreenY = topInViewPort - bottomInViewPort;
		
		// World length of the grid's vertical diagonal per full viewport height. For example, a
		// 40-unit diagonal spanning 0.8 of the viewport gives 50, and the top and bottom vertices
		// move inward by 25.
		float pixelRatioY = worldToScreenVectorDeltaY.magnitude / diffInScreenY.y;  //PixelRatio
		
		Vector3 leftInViewPort = m_SimpleCamera.Camera.WorldToViewportPoint(left);
		Vector3 rightInViewPort = m_SimpleCamera.Camera.WorldToViewportPoint(right);
		Vector3 worldToScreenVectorDeltaX = right - left;
		Vector3 diffInScreenX = rightInViewPort - leftInViewPort;
		
		float pixelRatioX = worldToScreenVectorDeltaX.magnitude / diffInScreenX.x;
		
		// The vertices are added in top, right, bottom, left order, so consecutive pairs trace the
		// quad's perimeter.
		targetBounds.ClearVertexes();
		targetBounds.AddVertex(top + worldDown * (pixelRatioY * 0.5f));
		targetBounds.AddVertex(right + worldLeft * (pixelRatioX *0.5f));
		targetBounds.AddVertex(bottom + worldUp * (pixelRatioY * 0.5f));
		targetBounds.AddVertex(left + worldRight * (pixelRatioX *0.5f));
		
		// Re-clamps the current position after the bounds change without overwriting
		// TargetPosition, and stops any glide.
		MoveTarget(targetBounds.Contraint(transform.position), false, true);
		mVelocity = Vector3.zero;
	}
	
	/// <summary>
	/// Convex-or-not polygon on the XZ plane, stored as Vector2 (x, z).
	/// </summary>
	class TargetBounds
	{
		static Action<Vector2, Vector2> bmf;
		readonly List<Vector2> vertexes = new List<Vector2>();
		
		public TargetBounds()
		{
		}
		
		public void ClearVertexes()
		{
			vertexes.Clear();
		}
		
		public void AddVertex(Vector3 vertex)
		{
			vertexes.Add(ToV2(vertex));
		}
		
		/// <summary>
		/// Returns the input unchanged, including its y, when it is inside. Otherwise it returns
		/// the Vector2Util projection onto the nearest edge, with y set to 0.
		/// </summary>
		public Vector3 Contraint(Vector3 newPos)
		{
			Vector2 pos = ToV2(newPos);
			if(IsInside(pos))
				return newPos;
			
			float closestDistance = float.MaxValue;
			Vector2 toReturn = pos;
			
			ForEveryPointPair((p1, p2) =>
			{
				Vector2 projectedPoint = Vector2Util.ProjectPointOnLine(pos, p1, p2);
				float distance = Vector2.Distance(projectedPoint, pos);
				
				// The comparison is strict, so on a tie the earlier edge in traversal order wins.
				if(distance >= closestDistance)
					return;
				
				closestDistance = distance;
				toReturn = projectedPoint;
			});
			
			return ToV3(toReturn);
		}
		
		/// <summary>
		/// Even-odd test: a segment runs from p to a fixed far point, and an odd number of edge
		/// crossings means p is inside.
		/// </summary>
		bool IsInside(Vector2 p)
		{
			int intersectionsCount = 0;
			Vector2 pointOutside = new Vector2(10000, 10000);
			
			ForEveryPointPair((p1, p2) =>
			{
				bool intersects;
				Vector2Util.FindIntersectionPoint(p, pointOutside, p1, p2, out intersects);
				
				if (intersects)
					intersectionsCount++;
			});
			
			return intersectionsCount % 2 == 1;
		}
		
		public bool IsCloseToVertex(Vector3 p)
		{
			Vector2 pos = ToV2(p);
			// Compares on XZ only, with a 0.1 world-unit radius.
			return vertexes.Any(vertex => Vector2.Distance(pos, vertex) < 0.1f);
		}
		
		public void Draw()
		{
			ForEveryPointPair((p1, p2) => { 
				Gizmos.DrawLine(ToV3(p1), ToV3(p2)); });
		}
		
		/// <summary>
		/// Visits consecutive pairs and then the closing pair. With A, B, C, D that is (A,B),
		/// (B,C), (C,D), (D,A). With only A, B it is (A,B), (B,A), and with fewer than two vertices
		/// nothing is visited.
		/// </summary>
		void ForEveryPointPair(Action<Vector2, Vector2> del)
		{
			if (vertexes.Count < 2)
				return;
			
			Vector2 first = vertexes[0];
			Vector2 second = vertexes[1];
			
			for (int i = 1; i < vertexes.Count; i++) 
			{
				second = vertexes[i];
				del.Invoke(first, second);
				first = second;
			}
			
			del.Invoke(second, vertexes[0]);
		}
		
		static Vector2 ToV2(Vector3 v3)
		{
			return new Vector2(v3.x, v3.z);
		}
		
		/// <summary>
		/// A Vector2 argument converts implicitly with z 0, and its x and y become world x and z.
		/// </summary>
		static Vector3 ToV3(Vector3 v2)
		{
			return new Vector3(v2.x, 0, v2.y);
		}
    }
	
    /// <summary>
    /// Registers this target globally through CameraUtil; OnDestroy clears that registration.
    /// </summary>
    public void AttachSimpleCamera(SimpleRpgCamera aSimpleCamera)
    {
        m_SimpleCamera = aSimpleCamera;
        mInitialized = true;
        CameraUtil.CameraTarget = this;
    }

    /// <summary>
    /// Undoes one Disable. Input is subscribed only when the count reaches 0 and control is not
    /// already on.
    /// </summary>
    public void EnableCameraControl()
    {
        lockedCameraInputCount--;
        lockedCameraInputCount = Math.Max(0, lockedCameraInputCount);
        if(lockedCameraInputCount != 0 || mControlEnabled)
            return;
        
        MonoSingleton<InputManager>.Instance.OnDown += OnInputDown;
        MonoSingleton<InputManager>.Instance.OnHeld += OnInputHeld;
        MonoSingleton<InputManager>.Instance.OnUp += OnInputUp;
        if(m_SimpleCamera)
            m_SimpleCamera.ToggleZoom(true);
        mControlEnabled = true;
    }
    
    public void ToggleZoom(bool aValue)
    {
        m_SimpleCamera.ToggleZoom(aValue);
    }

    /// <summary>
    /// Only the call made at count 0 unsubscribes and stops the glide. The IsInstantiated check
    /// lets this run during teardown without touching InputManager.Instance.
    /// </summary>
    public void DisableCameraControl()
    {
        if(lockedCameraInputCount == 0)
        {
            if(!mControlEnabled)
                return;
            if(MonoSingleton<InputManager>.IsInstantiated)
            {
                MonoSingleton<InputManager>.Instance.OnDown -= OnInputDown;
                MonoSingleton<InputManager>.Instance.OnHeld -= OnInputHeld;
                MonoSingleton<InputManager>.Instance.OnUp -= OnInputUp;
            }
            if(m_SimpleCamera)
                m_SimpleCamera.ToggleZoom(false);
            mVelocity = Vector3.zero;
            mControlEnabled = false;
        }
        lockedCameraInputCount++;
    }

    public void TravelToPosition(Vector3 aTargetPosition)
    {
        StopFollowing();
		// The destination is clamped once here, and LateUpdate then eases toward it.
		TargetPosition = targetBounds == null ? aTargetPosition : targetBounds.Contraint(aTargetPosition);
    }

    public void StartFollowing(Transform aTarget)
    {
        StopFollowing();
        if(aTarget == null)
            return;

        mFollowedTransform = aTarget;
        mVelocity = Vector3.zero;
    }

    public void StopFollowing()
    {
        mFollowedTransform = null;
        // Zoom is re-enabled only while camera control is on, so a disabled camera stays
        // unzoomable.
        if(mControlEnabled)
            m_SimpleCamera.ToggleZoom(true);
    }

    public void StopFollowing(Transform aTarget)
    {
        if(mFollowedTransform == aTarget)
            StopFollowing();
    }

    private void OnSaveStateUnloaded()
    {
        MonoSingleton<SaveModule>.Instance.SaveStateUnloaded -= OnSaveStateUnloaded;
        StopFollowing();
        DisableCameraControl();
    }

    private void OnInputDown(TouchInfo aTouchInfo)
    {
        if (IsTouchBlocked(aTouchInfo))
            return;
		// Touching down cancels both following and any glide.
		if (mFollowedTransform != null)
			StopFollowing();

		mVelocity = Vector3.zero;
        IsBeingDragged = true;
    }

    private void OnInputHeld(TouchInfo aTouchInfo)
    {
        if (IsTouchBlocked(aTouchInfo))
            return;

        if (aTouchInfo.m_ScreenPosDelta.magnitude > 0)
        {
            // Skipped on mobile while two or more fingers are down.
            if (!Application.isMobilePlatform || Input.touchCount < 2) // avoid pinch zoom jumps on mobile devices
            {
                // Moves by the ground-plane point under the last pointer position minus the one
                // under the current position, so the target travels opposite to the finger in
                // world space.
                MoveTarget(transform.position + (ScreenToWorldPoint(aTouchInfo.m_ScreenPosLast) - ScreenToWorldPoint(aTouchInfo.m_ScreenPosCur)) * DragRatioMultiplier);
            }
        }
    }

    private void OnInputUp(TouchInfo aTouchInfo)
    {
        if (IsTouchBlocked(aTouchInfo))
            return;

        if (aTouchInfo.m_ScreenPosDelta.magnitude > 0)
        {
            // Both screen points are offset from Vector3.zero, the bottom-left pixel. The scaled
            // release delta becomes the per-frame glide velocity.
            mVelocity = ScreenToWorldPoint(mCameraCenter) - ScreenToWorldPoint(mCameraCenter + aTouchInfo.m_ScreenPosDelta * m_ReleaseDeltaMultiplier);
        }

        IsBeingDragged = false;
    }

    private bool IsTouchBlocked(TouchInfo aTouchInfo)
    {
        // A touch is ignored if it began over GUI, is a double tap, or arrives while BlockInput is
        // set.
        return aTouchInfo.m_HasStartedOverGUI || aTouchInfo.m_DoubleTap || BlockInput;
    }

	private Vector3 ScreenToWorldPoint(Vector3 aScreenCoordinate)
    {
        Ray ray = Camera.ScreenPointToRay(aScreenCoordinate);
        float distance;
        mGroundPlane.Raycast(ray, out distance);
        // Point where the ray meets the y = 0 plane, at the distance Plane.Raycast reported.
        return ray.GetPoint(distance);
    }

    private void OnDrawGizmos()
    {
		if (!drawGizmos || targetBounds == null)
            return;

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 1f);

        Gizmos.color = Color.magenta;
		targetBounds.Draw();
    }

    /// <summary>
    /// With aConstraint false, the transform stays put and the unclamped position is stored as
    /// TargetPosition. The vertex test uses the unclamped input and zeroes mVelocity, which stops a
    /// glide near a corner.
    /// </summary>
    private void MoveTarget(Vector3 aNewTargetPosition, bool aUpdateTargetPosition = true, bool aConstraint = true)
    {
		Vector3 newPosition = targetBounds.Contraint(aNewTargetPosition);

        if(aConstraint)
            transform.position = newPosition;
            
        if(aUpdateTargetPosition)
			TargetPosition = aConstraint ? newPosition : aNewTargetPosition;
			
		if (targetBounds.IsCloseToVertex(aNewTargetPosition))
			mVelocity = Vector3.zero;
    }

}
