/*
 * Returns to the main title at once: clears every HUD, swaps screens without a transition, then
 * reports the scene ready.
 */
using BelmeZa;

public class GameMenuSceneLauncher : AbstractSceneLauncher
{
	protected override void Destroy()
	{
	}

	protected override void PrepareScene()
	{
		MonoSingleton<HUDManager>.Instance.RemoveAllHuds();
		ConManScreenManager.Instance.ChangeScreenWithoutTransition(EScreen.MainTitle);
		RaiseSceneReady();
	}
}
