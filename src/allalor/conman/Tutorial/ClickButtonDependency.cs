using System;
using System.Collections;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace Allalor.ConMan.Tutorial
{
	/// <summary>
	/// Waits until a button with ButtonUniqueId exists, exposes it and keeps the tutorial pointer
	/// on it. The step is satisfied on click, or as soon as the button is found when
	/// RequireClickToSatisfy is false.
	/// </summary>
	[System.Serializable]
	public class ClickButtonDependency : TutorialDependency
	{
		#region Members

		/// <summary>
		/// The Unique Identifier for the button you wish to wait for to click
		/// </summary>
		public int ButtonUniqueId;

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
		/// Gets if the convention should be blocked during this tutorial dependency
		/// </summary>
        public bool IsConventionBlocked;

		/// <summary>
		/// Gets or sets the target button object
		/// </summary>
		/// <value>The target button.</value>
		public Button TargetButton { get; private set; }

		/// <summary>
		/// Gets if the button blocker should be shown
		/// </summary>
        public bool IsButtonBlocker;

		/// <summary>
		/// Gets if the button blocker should fade
		/// </summary>
        public bool IsButtonBlockerFading;

		/// <summary>
		/// Get if the convention should be paused during this dependency
		/// </summary>
        public bool IsConventionPause;
		/// <summary>
		/// Gets if clicking on the target button is required to satisfy this dependency
		/// </summary>
		public bool RequireClickToSatisfy = true;

        /// <summary>
        /// Held so Cease can stop the endless pointer-follow loop, which would otherwise keep
        /// running on TutorialModule after the step ends.
        /// </summary>
        private Coroutine mAttachButtonTriggerCoroutine;
		/// <summary>
		/// Despite the name, this waits 0.1 seconds between pointer refreshes.
		/// </summary>
		private WaitForSeconds mWaitForOne;
		#endregion // Members

		#region MonoBehaviour Implementation
		private void Start()
		{
			// Set in Start, so if Initialize runs before Start, the loop yields null and refreshes
			// every frame until this is assigned.
			mWaitForOne = new WaitForSeconds(0.1f);
		}
		#endregion // MonoBehaviour Implementation

		#region TutorialDependency Implementation
		/// <summary>
		/// Cease actions on this object when the tutorial step ends
		/// </summary>
		public override void Cease()
		{
            // Undoes the ExposeObject call made once the button is found.
            if (IsButtonBlocker)
            {
                MonoSingleton<TutorialModule>.Instance.ConcealObject();
            }

            if(IsConventionBlocked)
            {
                MonoSingleton<ConventionBlocker>.Instance.UnblockConvention();
            }

			// The button may never have been found, because the attach coroutine waits for it
			// indefinitely.
			if ((bool)TargetButton)
			{
				TargetButton.onClick.RemoveListener(OnButtonClicked);
				// Reselects the button after the listener is removed.
				TargetButton.Select();
			}

			if(mAttachButtonTriggerCoroutine != null)
			{
				// The coroutine runs on TutorialModule rather than on this object, so it has to be
				// stopped there explicitly.
				MonoSingleton<TutorialModule>.Instance.StopCoroutine(mAttachButtonTriggerCoroutine);
				mAttachButtonTriggerCoroutine = null;
			}

			// Hidden after the loop is stopped, so a final refresh cannot show the pointer again.
			MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();

            if(IsConventionPause)
            {
                MonoSingleton<ConventionModule>.Instance.ResumeConvention();
            }
		}
		/// <summary>
		/// Set any initial parameters after the step has started
		/// </summary>
		protected override void Initialize()
		{
            if(IsConventionBlocked)
            {
                MonoSingleton<ConventionBlocker>.Instance.BlockConvention();
            }

            // Started on TutorialModule because this dependency may not be an active MonoBehaviour
            // able to run coroutines itself.
            mAttachButtonTriggerCoroutine = MonoSingleton<TutorialModule>.Instance.StartCoroutine( AttachTargetButton() );

            if(IsConventionPause)
            {
                MonoSingleton<ConventionModule>.Instance.PauseConvention();
            }
		}
		#endregion // TutorialDependency Implementation

		#region Methods
		/// <summary>
		/// Called when the target button is clicked. Mark the dependency as satisfied
		/// </summary>
		public void OnButtonClicked()
		{
			mIsSatisfied = true;
		}
		#endregion // Methods

		#region Protected Methods
		/// <summary>
		/// Attaches the target button to this script, makes it interactable and keeps the tutorial pointer on it
		/// while this dependency is active
		/// </summary>
		/// <returns></returns>
		private IEnumerator AttachTargetButton()
		{
			// Polls once per frame until ButtonIgloo returns the button, so it can wait for
			// buttons created later. It never times out.
			while (TargetButton == null)
			{
				TargetButton = ButtonIgloo.GetButtonByUniqueId(ButtonUniqueId);

				yield return null;
			}

            // Keeps the button out of the step's deactivation list without adding it twice when
            // the step is re-entered.
            if (!MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.CurrentStep.DoNotDeactivateButtons.Contains(TargetButton))
            {
                MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.CurrentStep.DoNotDeactivateButtons.Add(TargetButton);
            }                

            if (IsButtonBlocker)
            {
                MonoSingleton<TutorialModule>.Instance.ExposeObject(TargetButton.gameObject, IsButtonBlockerFading);
            }

			// Forced interactable in case the tutorial disabled the other buttons.
			TargetButton.interactable = true;
			TargetButton.onClick.AddListener(OnButtonClicked);

			RectTransform targetButton_RT = TargetButton.GetComponent<RectTransform>();

			// Marked satisfied only after the listener is attached, so the pointer still tracks
			// the button.
			if(!RequireClickToSatisfy)
			{
				mIsSatisfied = true;
			}

            // Runs until Cease stops it, so the pointer follows the button as it moves, hides or
            // reappears.
            while(true)
			{
				// The explicit bool cast is Unity's destroyed-object check, which hides the
				// pointer if the button was destroyed.
				if ((bool)targetButton_RT && targetButton_RT.gameObject.activeInHierarchy)
				{
					MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer( targetButton_RT, PointerOrientation, PointerOffsetPercentage, PointerSizePercentage );
					MonoSingleton<TutorialModule>.Instance.TutorialScreen.MoveTutorialPointer( targetButton_RT, PointerOffsetPercentage );
				}
				else
				{
					MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();
				}

				yield return mWaitForOne;
			}
		}
		#endregion // Protected Methods
	}
}
