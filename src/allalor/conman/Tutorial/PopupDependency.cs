using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
	/// <summary>
	/// Shows a popup and completes either immediately or once the popup closes.
	/// </summary>
	public class PopupDependency : TutorialDependency
	{
		#region Memebers
		/// <summary>
		/// The screen type of the popup being monitored
		/// </summary>
		public EScreen PopupScreen;

		/// <summary>
		/// The state that the requested popup needs to be in to satisfy this step
		/// </summary>
		public enum EPopupDependencyRequirementState
		{
			Opened,
			Closed
		};
		public EPopupDependencyRequirementState PopupDependencyRequirementState = EPopupDependencyRequirementState.Closed;
		#endregion // Members

		#region TutorialDependency Implementation
		protected override void Initialize()
		{
			// EScreen.None satisfies the step, but the popup switch below still runs.
			if (PopupScreen == EScreen.None)
			{
				mIsSatisfied = true;
			}

			switch (PopupDependencyRequirementState)
			{
				case EPopupDependencyRequirementState.Closed:
					// Closed waits for the close callback, whatever response the popup returns.
					MonoSingleton<PopupManager>.Instance.ShowPopup(PopupScreen, PopupClosedCallback);
					break;
				case EPopupDependencyRequirementState.Opened:
					MonoSingleton<PopupManager>.Instance.ShowPopup(PopupScreen);
					mIsSatisfied = true;
					break;
			}
		}

		public override void Cease()
		{
		}
		#endregion // TutorialDependency Implementation

		#region Methods
		private void PopupClosedCallback (PopupResponse response)
		{
			mIsSatisfied = true;
		}
		#endregion // Methods
	}
}
