/*
 * Draws a ground-level targeting line and a stretched particle strip from a player actor to the
 * pointer while it is dragged. Each actor registers a line renderer and a particle object once;
 * StartPlayerDrag shows them, UpdateDragLine moves the far end, and ClearTargetLine collapses and
 * hides them. An int count of active drags is read by target receivers to decide whether a
 * highlight may appear. Static helpers turn a screen point into a hit on the Ground layer.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;

public class CombatDragOperator : MonoSingleton<CombatDragOperator> {

    #region Constants

    private const string GroundLayerName = "Ground";

    /// <summary>
    /// The maximum distance to cast the ray. This value must be a corresponding impossible distance for
    /// the game (combat area is really small). We therefore consider this value as infinity for our purpose.
    /// </summary>
    private const float RaycastMaximumDistance = 20000f;

    #endregion

    #region Members

    /// <summary>
    /// Static so the static raycast helpers can use it; it stays 0 until Init runs.
    /// </summary>
    private static int GroundLayerMask;

    private UnityEngine.Camera mCombatCamera;

    /// <summary>
    /// Parallel lists: entry i of each belongs to the same actor, so registration order must match
    /// each actor's Index.
    /// </summary>
    private List<LineRenderer> mTargetLineRenderer = new List<LineRenderer>();
    private List<GameObject> mTargetGameObject = new List<GameObject>();
    private List<ParticleSystem> mTargetParticleSystem = new List<ParticleSystem>();

    #endregion

    #region Setters

    public bool IsPowerMeterDrag {
        get;
        private set;
    }

    /// <summary>
    /// A count, not a flag: raised by each StartPlayerDrag and lowered by each ClearTargetLine.
    /// </summary>
    public int IsCombatActorDrag {
        get;
        private set;
    }

    #endregion

    #region Initialization

     protected override void Init() {
        GroundLayerMask = 1 << LayerMask.NameToLayer(GroundLayerName);
     }

    #endregion

    /// <summary>
    /// Line and particles start hidden; the combat camera is fetched again on every registration.
    /// </summary>
    public void RegisterTargetLine(LineRenderer aLineRenderer, GameObject aTargetParticles) {
        mTargetLineRenderer.Add(aLineRenderer);
        aLineRenderer.enabled = false;

        mTargetGameObject.Add(aTargetParticles);
        mTargetParticleSystem.Add(aTargetParticles.GetComponentInChildren<ParticleSystem>());
        aTargetParticles.SetActive(false);

        mCombatCamera = MonoSingleton<CombatView>.Instance.CombatCamera;
    }

    public void StartPlayerDrag(CombatTeamMember aPlayerCombatActor) {
        IsCombatActorDrag++;

        mTargetLineRenderer[aPlayerCombatActor.Index].enabled = true;

        Vector3 position = aPlayerCombatActor.transform.position;
        // Flattened to y = 0 so the line lies on the ground plane; passing the same point as the
        // end collapses the line to zero length until the pointer moves.
        position.y = 0;
        mTargetLineRenderer[aPlayerCombatActor.Index].SetPosition(0, position);

        mTargetGameObject[aPlayerCombatActor.Index].transform.position = position;
        mTargetGameObject[aPlayerCombatActor.Index].SetActive(true);

        UpdateDragLine(position, aPlayerCombatActor.Index);
    }

    /// <summary>
    /// Example: origin (0,0,0) and a pointer hit at (3,0,4) give distance 5, a particle box 5 wide,
    /// and the particle child centred at local z 2.5, midway along the facing direction.
    /// </summary>
    public void UpdateDragLine(PointerEventData aPointerEventData, int aPlayerIndex = 0) {
        Vector3 point = GetGroundPositionFromPoint(aPointerEventData.position, mCombatCamera);
        point.y = 0;
        mTargetLineRenderer[aPlayerIndex].SetPosition(1, point);

        float distance = Vector3.Distance(mTargetGameObject[aPlayerIndex].transform.position, point);

        ParticleSystem.ShapeModule shape = mTargetParticleSystem[aPlayerIndex].shape;
        shape.box = new Vector3(distance, 0, 0);
        mTargetGameObject[aPlayerIndex].transform.LookAt(point, Vector3.up);
        mTargetParticleSystem[aPlayerIndex].gameObject.transform.localPosition = new Vector3(0, 0, distance / 2);
    }

    public void UpdateDragLine(Vector3 aPoint, int aPlayerIndex) {
        mTargetLineRenderer[aPlayerIndex].SetPosition(1, aPoint);

        float distance = Vector3.Distance(mTargetGameObject[aPlayerIndex].transform.position, aPoint);

        ParticleSystem.ShapeModule shape = mTargetParticleSystem[aPlayerIndex].shape;
        shape.box = new Vector3(distance, 0, 0);
        mTargetGameObject[aPlayerIndex].transform.LookAt(aPoint, Vector3.up);
        mTargetParticleSystem[aPlayerIndex].gameObject.transform.localPosition = new Vector3(0, 0, distance/2);
    }

    /// <summary>
    /// Collapses the line onto its origin before hiding it, so it reappears at zero length on the
    /// next drag.
    /// </summary>
    public void ClearTargetLine(int aPlayerIndex = 0) {
        UpdateDragLine(mTargetGameObject[aPlayerIndex].transform.position, aPlayerIndex);

        mTargetLineRenderer[aPlayerIndex].enabled = false;
        IsPowerMeterDrag = false;
        IsCombatActorDrag--;

        mTargetGameObject[aPlayerIndex].SetActive(false);
    }

    public static Vector3 GetGroundPositionFromPoint(Vector2 aScreenCoordinate, UnityEngine.Camera aCamera) {
        return SendGroundRaycast(aScreenCoordinate, aCamera, GroundLayerMask).point;
    }

    /// <summary>
    /// Casts against the given mask up to RaycastMaximumDistance and returns the hit as Raycast
    /// filled it.
    /// </summary>
    public static RaycastHit SendGroundRaycast(Vector2 aScreenCoordinate, UnityEngine.Camera aCamera, int aLayerMask) {
        Ray ray = aCamera.ScreenPointToRay(aScreenCoordinate);
        RaycastHit vRaycastHit;
        Physics.Raycast(ray, out vRaycastHit, RaycastMaximumDistance, aLayerMask);
        return vRaycastHit;
    }
}
