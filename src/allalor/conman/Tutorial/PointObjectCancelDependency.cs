/*
 * Hides the tutorial pointer as the step starts and is satisfied at once, so the step passes
 * without waiting.
 */
using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
	public class PointObjectCancelDependency : TutorialDependency
	{
		protected override void Initialize()
		{
			base.Initialize();

            MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();
			mIsSatisfied = true;
		}

        public override void Cease() { }
	}
}
