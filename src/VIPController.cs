/*
 * Runs a hired VIP's contract at a booth. StartContract initializes animation, timestamps and a
 * contract timer scaled by a buff multiplier, seats the VIP and, for one identifier, watches
 * camera visibility to play cheer voice-overs. EndContract raises ContractExpired, posts a banner
 * that moves the camera to the booth, and starts the exit animation, whose completion calls
 * DestroySelf. Booth lookups go through AssignedBoothId, whose setter also refreshes the facing
 * direction through the animation system.
 */
using System;
using BelmeZa;
using allalor.localization.driver.messaging;
using UnityEngine;

public class VIPController : AbstractVIPController
{
	private int mAssignedBoothId;

	public int AssignedBoothId
	{
		get
		{
			return mAssignedBoothId;
		}
		set
		{
			mAssignedBoothId = value;
			UpdateFacingDirection();
		}
	}

	protected virtual BoothController AssignedBooth
	{
		get
		{
			return ConventionComponent.Instance.GetBoothByUniqueId(mAssignedBoothId);
		}
	}

	public event System.Action<VIPController> ContractExpired;

	public event System.Action<VIPController> ConventionLeft;

	protected void RaiseContractExpired()
	{
		if (this.ContractExpired != null)
		{
			this.ContractExpired(this);
		}
	}

	public override float NormalizedContractTimeLeft
	{
		get
		{
			// While a contract timer exists, this reports its slider value, so a reversed timer or
			// a Provider changes what is reported.
			return (ContractTimer == null) ? base.NormalizedContractTimeLeft : ContractTimer.Slider.value;
		}
	}

	protected override void DestroySelf()
	{
		StopVoiceOverCoroutine();
		RemoveVisibilityMonitor();
		if (this.ConventionLeft != null)
		{
			this.ConventionLeft(this);
		}
		base.DestroySelf();
	}

	public override void EndContract()
	{
		base.EndContract();
		AnimationSystem.IsFacingDirectionUpdated = true;
		// Captured before LeaveConvention resets AssignedBoothId to -1, so the banner's camera
		// action still targets the original booth.
		BoothController booth = AssignedBooth;
		IsReady = true;
		RaiseContractExpired();
		LeaveConvention();
		ConventionNotificationInfo notification = new ConventionNotificationInfo(delegate
		{
			CameraUtil.TravelToPosition(booth);
		}, true);
		notification.SetNotificationBanner(new LocalizationId
		{
			sectionName = ELocalizationSection.Banner,
			stringGuid = EBannerStringId.Banner_Vip_Contract_Over
		}, 3f);
		MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(notification, false);
	}

	public override void StartContract()
	{
		InitAnimationSystem();
		ContractActivationTimestamp = SaveData.HiredTimestamp;
		ContractExpirationTimestamp = SaveData.ExpirationTimestamp;
		base.StartContract();
		AnimationSystem.IsFacingDirectionUpdated = false;
		IsReady = false;
		m_ContractTimerContainer.SetActive(true);
		// Example: a contract duration of 600 with a multiplier of 1.5 gives InitialTime 900.
		// ResetTimer then restarts the countdown from that value.
		ContractTimer.InitialTime = (float)(Template.contractDuration * MonoSingleton<VipModule>.Instance.ContractDurationBuffProvider.Multiplier);
		ContractTimer.ResetTimer();
		Sit();
		AddVisibilityMonitor();
	}

	public void InitAnimationSystem()
	{
		int characterIdentifier = Template.characterIdentifier;
		com.garrarel.conman.character.type.AbstractCharacter character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(characterIdentifier);
		RData crowdRData = MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource();
		AnimationSystem.Initialize(crowdRData, character);
	}

	public void SignAutograph(System.Action aCallback = null)
	{
		AnimationSystem.Play(SkinAnimations.EAnimations.VIPAutograph, aCallback);
	}

	public void Sit()
	{
		AnimationSystem.Play(SkinAnimations.EAnimations.VIPSitInIdle);
	}

	public virtual void UpdateFacingDirection()
	{
		BoothController assignedBooth = AssignedBooth;
		if (!(assignedBooth == null))
		{
			// Rotations 1 and 2 face left; every other value faces right.
			byte rotation = assignedBooth.FloorObject.Rotation;
			if (rotation == 1 || rotation == 2)
			{
				AnimationSystem.ForceLookingDirectionToLeft();
			}
			else
			{
				AnimationSystem.ForceLookingDirectionToRight();
			}
		}
	}

	public void LeaveConvention()
	{
		if (!(CrowdComponent.Instance == null) && !(CrowdComponent.Instance.VIPContainer == null))
		{
			// Looked up by the floor object's UniqueId, before the id is cleared below.
			BoothController boothControlller = CrowdComponent.Instance.ConventionComponent.Booths.Find((BoothController booth) => booth.GetComponent<ConventionFloorObject>().UniqueId == AssignedBoothId);
			ConventionNotificationInfo notification = new ConventionNotificationInfo(delegate
			{
				if (boothControlller != null)
				{
					CameraUtil.TravelToPosition(boothControlller);
				}
			}, true);
			notification.SetNotificationBanner(new LocalizationId
			{
				sectionName = ELocalizationSection.Ui,
				stringGuid = EUiStringId.General_Button_Okay
			}, 3f);
			// Assigning through the property also runs UpdateFacingDirection.
			AssignedBoothId = -1;
			LeaveConvention(DestroySelf);
		}
	}

	public void LeaveConvention(System.Action aCallback)
	{
		if (!(CrowdComponent.Instance == null) && !(CrowdComponent.Instance.VIPContainer == null))
		{
			AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, aCallback);
		}
	}

	private VisibilityMonitor mVisibilityMonitor;

	private UnityEngine.Coroutine mVoiceOverCoroutine;

	private bool mIsVisibleByCamera;

	private void AddVisibilityMonitor()
	{
		// Only one VIP identifier gets a visibility monitor, and RemoveVisibilityMonitor checks
		// the same identifier.
		if (ReferenceIdentifier == EVip.JackMoore)
		{
			mVisibilityMonitor = AnimationSystem.MovieClipObject.AddComponent<VisibilityMonitor>();
			mVisibilityMonitor.BecameVisible += BecameVisibleHandler;
			mVisibilityMonitor.BecameInvisible += BecameInvisibleHandler;
		}
	}

	private void RemoveVisibilityMonitor()
	{
		if (!(ReferenceIdentifier != EVip.JackMoore) && !(mVisibilityMonitor == null))
		{
			mVisibilityMonitor.BecameVisible -= BecameVisibleHandler;
			mVisibilityMonitor.BecameInvisible -= BecameInvisibleHandler;
			UnityEngine.Object.Destroy(mVisibilityMonitor);
			mVisibilityMonitor = null;
		}
	}

	private void BecameVisibleHandler()
	{
		mIsVisibleByCamera = true;
		StartVoiceOverCoroutine();
	}

	private void BecameInvisibleHandler()
	{
		mIsVisibleByCamera = false;
	}

	private void StartVoiceOverCoroutine()
	{
		// This guard keeps a single cheer loop running, however often the VIP becomes visible.
		if (!(mVoiceOverCoroutine != null))
		{
			mVoiceOverCoroutine = StartCoroutine(VoiceOverCheer());
		}
	}

	private void StopVoiceOverCoroutine()
	{
		if (!(mVoiceOverCoroutine == null))
		{
			StopCoroutine(mVoiceOverCoroutine);
			mVoiceOverCoroutine = null;
		}
	}

	private System.Collections.IEnumerator VoiceOverCheer()
	{
		// Cheers once on becoming visible, then every 25 to 30 seconds of convention time while
		// still visible. A pause only skips the audio. The first wait that ends off-camera stops
		// the loop and clears the handle, so the next BecameVisible can start it again.
		if (!MonoSingleton<ConventionModule>.Instance.IsConventionPaused)
		{
			ConManAudioManager.Instance.PlayVoiceOver(GetVoiceOverCheer(), 1f, 0f, 0f);
		}
		while (true)
		{
			float randomWaitTime = UnityEngine.Random.Range(25f, 30f);
			yield return MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, randomWaitTime);
			if (mIsVisibleByCamera)
			{
				if (!MonoSingleton<ConventionModule>.Instance.IsConventionPaused)
				{
					ConManAudioManager.Instance.PlayVoiceOver(GetVoiceOverCheer(), 1f, 0f, 0f);
				}
				continue;
			}
			break;
		}
		StopVoiceOverCoroutine();
	}

	private string GetVoiceOverCheer()
	{
		string result = string.Empty;
		// The integer overload excludes the upper bound, so the index is 0 or 1. Other identifiers
		// get an empty key.
		int voiceIndex = UnityEngine.Random.Range(0, 2);
		EVip referenceIdentifier = ReferenceIdentifier;
		if (referenceIdentifier == EVip.JackMoore)
		{
			result = ((voiceIndex == 0) ? "generic_male_cheer_jack" : "generic_female_cheer_jack");
		}
		return result;
	}
}
