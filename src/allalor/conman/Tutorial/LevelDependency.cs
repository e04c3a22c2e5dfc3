/*
 * Is satisfied while the player's UserLevel lies from FloorLevel to CeilingLevel, both inclusive.
 * Initialize checks once; if that fails, it polls about once a second on the TutorialModule
 * singleton until the check passes, and Cease stops that polling.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class LevelDependency : TutorialDependency
    {
        #region Properties
        public int FloorLevel = 0;
        public int CeilingLevel = 99999;
		#endregion // Properties

		#region Members
		private Coroutine mCheckLevelCoroutine = null;
		private WaitForSeconds mCheckLevelCoroutineWait = null;
		#endregion // Members
		
		#region TutorialDependency Implementation
		protected override void Initialize()
        {
			mIsSatisfied = CheckUserLevel();

			if (!mIsSatisfied)
			{
				mCheckLevelCoroutine = MonoSingleton<TutorialModule>.Instance.StartCoroutine(CheckLevelCoroutine());
				// Assigned after StartCoroutine, which runs the coroutine to its first yield at
				// once, so the first wait is a single frame.
				mCheckLevelCoroutineWait = new WaitForSeconds(1.0f);
			}
        }
		
		public override bool Verify()
        {
            return mIsSatisfied;
        }
		
        public override void Cease()
        {
			if (mCheckLevelCoroutine != null)
			{
				MonoSingleton<TutorialModule>.Instance.StopCoroutine(mCheckLevelCoroutine);
			}
        }
		#endregion // TutorialDependency Implementation

		#region Private Methods

		private IEnumerator CheckLevelCoroutine()
		{
			while (mIsSatisfied == false)
			{
				mIsSatisfied = CheckUserLevel();

				yield return mCheckLevelCoroutineWait;
			}

			mCheckLevelCoroutine = null;
		}

        private bool CheckUserLevel()
        {
            // Example: floor 5 and ceiling 10 pass levels 5 to 10 and fail 4 or 11.
            return !(MonoSingleton<InventoryModule>.Instance.UserLevel > CeilingLevel || MonoSingleton<InventoryModule>.Instance.UserLevel < FloorLevel);
        }

		#endregion // Private Methods
	}
}
