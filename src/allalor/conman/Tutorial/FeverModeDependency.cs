using BelmeZa;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    /// <summary>
    /// Completes while fever mode's state matches SatisfiedIfActive. Verify is checked live, so the
    /// state can flip back before the step is read.
    /// </summary>
    public class FeverModeDependency : TutorialDependency
	{
		#region Properties
		/// <summary>
		/// Whether or not FeverMode should be active.
		/// If false, the Dependency will end when FeverMode has not been activated.
		/// </summary>
		public bool SatisfiedIfActive = true;
		#endregion // Properties
		
		#region TutorialDependency Implementation
		protected override void Initialize()
        {
        }
		
		public override bool Verify()
        {
			return SatisfiedIfActive == MonoSingleton<BuffModule>.Instance.FeverModeController.IsFeverModeActive;
        }
		
        public override void Cease()
        {
        }
		#endregion // TutorialDependency Implementation
	}
}
