/*
 * Singleton scene holder for combat that exposes the cameras, a camera shaker, actor slot
 * transforms and target-line visuals. Init registers target line and particle pairs with
 * CombatDragOperator and the power meter with CombatPowerMeterOperator. It then broadcasts
 * TOUCH_DISPATCH_START with the floor camera. AttachCombatActor reparents an actor under the slot
 * for its team size and index.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class CombatView : MonoSingleton<CombatView> {

	public Camera CombatCamera;
	public Camera CombatFloorCamera;

	public Shaker CameraShake;

	public Transform OnePlayerSlot;
	public Transform OneEnemySlot;
	public Transform[] TwoPlayersSlots;
	public Transform[] TwoEnemiesSlots;
	public Transform[] ThreePlayersSlots;
	public Transform[] ThreeEnemiesSlots;
	public Transform OrbContainer;

	public List<LineRenderer> TargetLine;
	public List<GameObject> TargetParticles;

	public CombatPowerMeter CombatPowerMeter;
	public CombatPowerMeterDragEffect CombatPowerMeterDragEffect;

	protected override void Init()
	{
		// Lines and particles are paired by index up to the shorter list. Extra entries in the
		// longer list are not registered.
		for (var index = 0 ; index < TargetLine.Count && index < TargetParticles.Count; ++index)
		{
			CombatDragOperator.Instance.RegisterTargetLine(TargetLine[index], TargetParticles[index]);
		}

		CombatPowerMeterOperator.Instance.RegisterPowerMeter(CombatPowerMeter, CombatPowerMeterDragEffect);

		CDCore.Instance.BroadcastCommand(CDDispatchId.TOUCH_DISPATCH_START, CombatFloorCamera);
	}

	public void EnableCameras() {
		CombatCamera.enabled = true;
		CombatFloorCamera.enabled = true;
	}

	public void DisableCameras() {
		CombatCamera.enabled = false;
		CombatFloorCamera.enabled = false;
	}

	/// <summary>
	/// A count of 2 or 3 picks an array indexed by aIndex; for example, 3 members, index 2 and an
	/// enemy give ThreeEnemiesSlots[2]. Any other count, including 1, uses the single slot and
	/// ignores aIndex.
	/// </summary>
	public void AttachCombatActor(int aIndex, int aMembersCount, Transform aActorTransform, bool aIsPlayerTeam) {
		Transform parentTransform;

		switch (aMembersCount) {
			case (2):
				parentTransform = (aIsPlayerTeam) ? TwoPlayersSlots[aIndex] : TwoEnemiesSlots[aIndex];
				break;
			case (3):
				parentTransform = (aIsPlayerTeam) ? ThreePlayersSlots[aIndex] : ThreeEnemiesSlots[aIndex];
				break;
			default:
				parentTransform = (aIsPlayerTeam) ? OnePlayerSlot : OneEnemySlot;
				break;
		}

		aActorTransform.localPosition = Vector3.zero;
		// With worldPositionStays false the zeroed local position is kept, so the actor sits
		// exactly on its slot.
		aActorTransform.SetParent(parentTransform, false);
	}

	public void ShakeCamera(float aIntensity = 0.1f, float aDuration = 0.2f) {
		CameraShake.Shake(aIntensity, aDuration, true);
	}
}
