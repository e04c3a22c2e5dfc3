/*
 * Plays SoundName through ConManAudioManager when the step starts and counts as satisfied at once,
 * without waiting for the sound to finish.
 */
namespace Allalor.ConMan.Tutorial
{
	public class PlaySoundDependency : TutorialDependency
	{
		#region Members
		public string SoundName = string.Empty;
		/// <summary>
		/// Volume at which the sound should play at
		/// </summary>
		public float SoundVolume = 1.0F;
		public float SoundDelay = 0.0f;
		public float SoundStartTime = 0.0f;
		#endregion // Members

		#region TutorialDependency Implementation
		protected override void Initialize()
		{
			// An empty name skips playback but still satisfies the step.
			if (!string.IsNullOrEmpty(SoundName))
			{
				ConManAudioManager.Instance.PlaySound(SoundName, SoundVolume, SoundDelay, SoundStartTime);
            }

			mIsSatisfied = true;
		}

		public override bool Verify()
		{
			return base.Verify();
		}

		public override void Cease()
		{
		}
		#endregion // TutorialDependency Implementation
	}
}
