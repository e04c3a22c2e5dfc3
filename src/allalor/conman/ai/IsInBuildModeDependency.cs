/*
 * Transition condition that holds while the convention editor is in building mode.
 */
namespace allalor.conman.ai
{
	public class IsInBuildModeDependency : StateTransitionDependency
	{
		public override bool Verify ()
		{
			return BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode;
		}
	}
}
