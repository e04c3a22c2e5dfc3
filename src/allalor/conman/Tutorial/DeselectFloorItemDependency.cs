/*
 * Drops the convention editor's current selection when the step starts and is satisfied
 * immediately.
 */
using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
	public class DeselectFloorItemDependency : TutorialDependency
	{
		protected override void Initialize()
		{
			base.Initialize();

			MonoSingleton<ConventionEditorModule>.Instance.UnselectCurrentObject(false);
			mIsSatisfied = true;
		}

		public override void Cease()
		{
		}
	}
}
