using BelmeZa;
using allalor.conman;
using Allalor.ConMan.Tutorial;
using allalor.conman.input;
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.booth.type;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
	/// <summary>
	/// Waits for a world object registered under ObjectIdentifier to be tapped, points at it and
	/// exposes it with the blocker.
	/// </summary>
	[Serializable]
	public class ClickObjectDependency : TutorialDependency
	{
		#region Members
		/// <summary>
		/// The Unique Identifier for the button you wish to wait for to click
		/// </summary>
		public string ObjectIdentifier;

		/// <summary>
		/// The orientation of how the tutorial pointer will be displayed in relation to the button
		/// </summary>
		public ETutorialPointerOrientation PointerOrientation = ETutorialPointerOrientation.South;
		/// <summary>
		/// The percentage that the tutorial pointer with be offset. This is a percentage that is based upon the
		/// size of the button. If the target button is 100px wide, offset X by 0.2f would move the tutorial pointer 20px
		/// to the left or right
		/// </summary>
		public Vector2 PointerOffsetPercentage = Vector2.zero;
		/// <summary>
		/// The amount that the tutorial pointer will be scaled up in size
		/// </summary>
		public float PointerSizePercentage = 1.0f;

		/// <summary>
		/// Gets if the button blocker should be shown
		/// </summary>
		public bool IsButtonBlocker;

		/// <summary>
		/// Gets if the button blocker should fade
		/// </summary>
		public bool IsButtonBlockerFading;

		public bool IsConventionPause;

		/// <summary>
		/// Gets if clicking on the target button is required to satisfy this dependency
		/// </summary>
		public bool RequireClickToSatisfy = true;

		/// <summary>
		/// Gets or sets the target button object
		/// </summary>
		/// <value>The target button.</value>
		public TutorialClickable TargetButton { get; private set; }
		#endregion // Members

		#region TutorialDependency Implementation
		/// <summary>
		/// Cease actions on this object when the tutorial step ends
		/// </summary>
		public override void Cease()
		{
			// Turns the camera target back on, because ZoomOnWrayBooth disables it to hold the
			// camera on the booth.
			if (!CameraUtil.CameraTarget.enabled)
				CameraUtil.CameraTarget.enabled = true;
			
			if (IsButtonBlocker)
			{
				MonoSingleton<TutorialModule>.Instance.ConcealObject();
			}

			if ((bool)TargetButton)
			{
				TargetButton.ClickDetector.OnTouchUpDetection -= OnButtonClicked;
				// Undoes the Exposed selection order set when the object was attached.
				TargetButton.RestoreSelectionOrder();
			}

			MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();

			if(IsConventionPause)
				MonoSingleton<ConventionModule>.Instance.ResumeConvention();
		}

		/// <summary>
		/// Set any initial parameters after the step has started
		/// </summary>
		protected override void Initialize()
		{
			if (IsButtonBlocker)
			{
				MonoSingleton<TutorialModule>.Instance.ExposeObject(IsButtonBlockerFading);
			}

			if(IsConventionPause)
				MonoSingleton<ConventionModule>.Instance.PauseConvention();

			// This coroutine is not stored, so Cease cannot stop it if the step ends before the
			// target is found.
			MonoSingleton<TutorialModule>.Instance.StartCoroutine(AttachTargetButton());
		}
		#endregion // TutorialDependency Implementation

		#region Methods
		/// <summary>
		/// Called when the target button is clicked. Mark the dependency as satisfied
		/// </summary>
		public void OnButtonClicked( TouchInfo aTouchInfo )
		{
            // Marks the step satisfied after a delay passed as 1 to DelayCall, so the tap finishes
            // before the next step starts.
            MonoSingleton<ApplicationManager>.Instance.DelayCall(() => 
                {
                    mIsSatisfied = true;
                }, 1);
			
		}
		#endregion // Methods

		#region Protected Methods
		/// <summary>
		/// Attaches the target button to this script, and also forces the target button to be the selected object 
		/// when this dependency is active
		/// </summary>
		/// <returns></returns>
		private IEnumerator AttachTargetButton()
		{
			// Polls once per frame until the clickable has been registered.
			while (TargetButton == null)
			{
				TargetButton = TutorialClickableUtil.Get( ObjectIdentifier );

				yield return null;
			}
			// The identifier "wrayBooth" is special-cased to move the camera to that booth first,
			// then wait one frame.
			if (ObjectIdentifier == "wrayBooth" )
			{
				ZoomOnWrayBooth();
				yield return null;
			}

			TargetButton.ClickDetector.OnTouchUpDetection += OnButtonClicked;
			// Exposed selection order lets this object receive the touch above other inputs.
			TargetButton.ClickDetector.SelectionOrder = EInputSelectionOrder.Exposed;

			MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(TargetButton.gameObject, PointerOrientation, PointerOffsetPercentage, PointerSizePercentage);

			if (!RequireClickToSatisfy)
			{
				mIsSatisfied = true;
			}
		}
		/// <summary>
		/// Zooms on wray booth by disabling the camera and moving it to the booth
		/// </summary>
		static void ZoomOnWrayBooth()
		{
			// Finds the booth whose template referenceId is 42. Find returns null if it isn't
			// placed, so the next line would throw.
			BoothController wrayMainBooth = CrowdComponent.Instance.ConventionComponent.Booths.Find(x => x.Template.referenceId == BoothController.WrayBoothReferenceId);
			Vector3 wrayBoothPosition = wrayMainBooth.transform.position;
			// Zooms all the way in before detaching the camera target, so the camera stays at that
			// distance and position.
			CameraUtil.CameraTarget.m_SimpleCamera.SetDistance(CameraUtil.CameraTarget.m_SimpleCamera.MinDistance);
			CameraUtil.CameraTarget.enabled = false;
			CameraUtil.CameraTarget.transform.position = new Vector3(wrayBoothPosition.x, 0, wrayBoothPosition.z);
		}
		#endregion // Protected Methods
	}
}
