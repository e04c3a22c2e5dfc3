/*
 * Loads the combat assets in a fixed order inside a coroutine, then raises PreloadCompleted.
 * Unload reverses the work: it closes the fight UI and sound bundles, empties the combat pool,
 * frees unused assets and raises UnloadCompleted. Both entry points run coroutines on this
 * component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class CombatPreloader : MonoBehaviour {

	public event Action PreloadCompleted;
	public event Action UnloadCompleted;

	/// <summary>
	/// Drops every subscriber so no handler outlives this component.
	/// </summary>
	protected void OnDestroy() {
		PreloadCompleted = null;
		UnloadCompleted = null;
	}

	public void Preload (List<RData> aRDataToPreloadList)	{
		StartCoroutine(PreloadCoroutine(aRDataToPreloadList));
	}

	private IEnumerator PreloadCoroutine (List<RData> aRDataToPreloadList)
	{
		int length = aRDataToPreloadList.Count;
		for (int i = 0; i < length; i++) {
			// Each Load result is yielded, so entries load one at a time in list order.
			yield return aRDataToPreloadList[i].Load();
		}

		yield return ResourceModule.Instance.Combat.CombatViewRData.Load();

		// Yielding the started coroutine waits for each operator to finish before the next one
		// begins.
		yield return StartCoroutine(CombatIndicatorOperator.Instance.Preload());
		yield return StartCoroutine(CombatOrbOperator.Instance.Preload());
		yield return StartCoroutine(CombatVfxOperator.Instance.Preload());
		
		// Combat sound bundles are opened only for languages other than English.
		if (LocalizationDriver.Instance.Language != ELanguage.English) {
			List<string> soundAssetBundleList = ResourceModule.Instance.Sound.GetCombatAssetBundleList();
			for (int i = 0, endi = soundAssetBundleList.Count; i < endi; ++i) {
				yield return AssetBundleManager.Instance.OpenBundle(soundAssetBundleList[i]);
			}
		}

		PoolGroup combatPool = PoolManager.Instance.CombatPool;
		combatPool.Load();
		// Polls once per frame until the pool reports it is loaded.
		while (!combatPool.IsLoaded) {
			yield return null;
		}

		PreloadCompleted?.Invoke();
	}

	public void Unload() {
		StartCoroutine(UnloadCoroutine());
	}

	private IEnumerator UnloadCoroutine () {
		ResourcesLoader.Instance.CloseBundle(ResourceModule.Instance.Ui.GetFightUIAssetBundleName());
		// These sound bundles are closed here whatever the language.
		List<string> soundAssetBundleList = ResourceModule.Instance.Sound.GetCombatAssetBundleList();
		for (int i = 0, endi = soundAssetBundleList.Count; i < endi; ++i) {
			ResourcesLoader.Instance.CloseBundle(soundAssetBundleList[i]);	
		}
		
		PoolGroup combatPool = PoolManager.Instance.CombatPool;
		combatPool.RemoveAllPools();
		combatPool.Clear();

		Resources.UnloadUnusedAssets();
		GC.Collect();

		// Waits two frames before raising UnloadCompleted.
		yield return null;
		yield return null;
		UnloadCompleted?.Invoke();
	}
}
