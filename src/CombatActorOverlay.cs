/*
 * Keeps a HUD overlay attached to one combat team member, showing its health and, on request, a
 * power ability description. SetCombatActor must run first: it registers with UpdateManager,
 * caches the target transform and the combat and HUD cameras, then runs OnUpdate once so the
 * overlay is placed at once. Each OnUpdate hides the overlay while the target is knocked out,
 * copies normalized health into the slider and reprojects the target's position onto the HUD.
 * OnDestroy unregisters and clears the target, so any later update returns early.
 */
using BelmeZa;

using UnityEngine;

using UnityEngine.UI;


public class CombatActorOverlay : UnityBehaviour, IUpdatable
{
	public bool IsUpdating;

	public CombatTeamMember TargetCombatTeamMember;

	public SliderIgloo HealthBarSlider;

	public GameObject PowerAbilityContainer;

	public Text PowerAbilityLabel;


	/// <summary>
	/// Moves the anchor 0.4 world units along negative Y from the target's position before it is
	/// projected.
	/// </summary>
	static readonly Vector3 OverlayOffset = new Vector3(0.0F, -0.4F, 0.0F);


	Transform mTargetTransform;

	Camera mCombatCamera;

	Camera mRenderCamera;


	protected new void OnDestroy()
	{
		if (UpdateManager.IsInstantiated) {
			UpdateManager.Instance.Unregister(this);
		}

		IsUpdating = false;
		TargetCombatTeamMember = null;

		base.OnDestroy();
	}


	public void SetCombatActor(CombatTeamMember aCombatTeamMember)
	{
		UpdateManager.Instance.Register(this);

		TargetCombatTeamMember = aCombatTeamMember;
		mTargetTransform = TargetCombatTeamMember.transform;

		mCombatCamera = CombatView.Instance.CombatCamera;
		mRenderCamera = CombatModule.Instance.CombatHud.m_ScreenCameras[0];

		PowerAbilityContainer.SetActive(false);

		IsUpdating = true;

		OnUpdate();
	}


	public void OnUpdate()
	{
		if (!IsUpdating) {
			return;
		}

		if (TargetCombatTeamMember == null) {
			return;
		}

		// Update visibility
		gameObject.SetActive(!TargetCombatTeamMember.IsKnockedOut);

		// Update health bar
		HealthBarSlider.value = TargetCombatTeamMember.NormalizedHealth;

		// Update position
		Vector3 viewportPosition = mCombatCamera.WorldToViewportPoint(mTargetTransform.position + OverlayOffset);
		// Converts combat-camera viewport coordinates into the HUD camera's world space, so the
		// overlay follows the actor across both cameras; z is zeroed to keep it on the HUD plane.
		Vector3 currentPosition = mRenderCamera.ViewportToWorldPoint(viewportPosition);
		currentPosition.z = 0;

		// Update overlay position
		transform.position = currentPosition;
	}


	public void ShowPowerAbility()
	{
		if (TargetCombatTeamMember.IsKnockedOut) {
			return;
		}

		var powerAbilityController = TargetCombatTeamMember.GetComponent<CombatPowerAbilityController>();
		var localizationId = powerAbilityController.PowerAbilitySkill.descriptionLocalizationId;
		PowerAbilityLabel.text = LocalizationDriver.Instance.GetStringOrElse(localizationId);
	}


	public void HidePowerAbility() => PowerAbilityContainer.SetActive(false);
}
