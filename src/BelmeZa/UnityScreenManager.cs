namespace BelmeZa
{
	/// <summary>
	/// Unity screen manager.
	/// </summary>
	public class UnityScreenManager : ScreenManager
    {
        public UnityScreenManager()
        {
        }

		/// <summary>
		/// Changes the screen input.
		/// </summary>
		/// <param name="aScreen">A screen.</param>
		/// <param name="aAllowInput">If set to <c>true</c> a allow input.</param>
		protected override void ChangeScreenInput(ScreenInfos aScreen, bool aAllowInput)
        {
            // Only forwards to the base behaviour, so enabling or disabling input on a screen
            // behaves exactly as in ScreenManager.
            base.ChangeScreenInput(aScreen, aAllowInput);
        }
    }
}
