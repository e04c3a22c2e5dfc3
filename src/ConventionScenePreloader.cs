/*
 * Preloads the convention scene's assets into shared pools as a coroutine. After picking the
 * music, it preloads collectible materials and the crowd movie clip, then for each pool registers
 * prefabs with AddPool and waits on that pool's Load before going on, so pools load one after
 * another. Reward icons and doobers are gathered by enumerating their enum types, skipping None
 * and any empty RData. UnloadScene undoes the registrations pool by pool.
 */
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ConventionScenePreloader : AbstractScenePreloader
{
	protected override IEnumerator PreloadScene()
	{
		// Music is chosen before any loading, based on whether the event is active.
		ConManAudioManager.Instance.UpdateConventionMusic(MonoSingleton<GameEventModule>.Instance.IsEventActive(EGameEvent.GameEvent1) ? EMusic.battle_full : EMusic.convention_theme);
		yield return MonoSingleton<ResourceModule>.Instance.Collectible.PreloadUsedMaterialRData();
		yield return MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource().Load();
		PoolManager.Instance.AttendantPool.AddPool(MonoSingleton<ResourceModule>.Instance.Crowd.GetAttendantPrefab(), 6);
		yield return PoolManager.Instance.AttendantPool.Load();
		(from ERewardType e in Enum.GetValues(typeof(ERewardType)) select e).ToList().FindAll(delegate(ERewardType type)
		{
			return type != ERewardType.None;
		}).ForEach(delegate(ERewardType type)
		{
			// Each reward's icon is looked up through the UniqueName of its RewardAttribute, so
			// every non-None reward type needs that attribute.
			RData iRData = RewardUtil.GetIconRData(type.GetAttributeExt<RewardAttribute>().UniqueName);
			// Reward types without an icon are skipped rather than added as empty pools.
			if (!RData.IsNullOrEmpty(iRData))
			{
				PoolManager.Instance.RewardPool.AddPool(iRData, 1);
			}
		});
		yield return PoolManager.Instance.RewardPool.Load();
		List<RData> rDataList = new List<RData>();
		(from EDooberType e in Enum.GetValues(typeof(EDooberType)) select e).ToList().FindAll(delegate(EDooberType type)
		{
			return type != EDooberType.None;
		}).ForEach(delegate(EDooberType type)
		{
			RData dooberRData = MonoSingleton<ResourceModule>.Instance.Doober.GetDooberRData(type);
			// Doober and HUD prefabs share one seen list by GUID, so a prefab already added to
			// either pool is not added again.
			if (!RData.IsNullOrEmpty(dooberRData) && rDataList.All((RData r) => r.GUID != dooberRData.GUID))
			{
				PoolManager.Instance.DooberPool.AddPool(dooberRData, 1);
				rDataList.Add(dooberRData);
			}
			// The same captured variable is reused for the HUD RData, so the GUID check in the
			// next lambda compares against the HUD value, not the doober value.
			dooberRData = MonoSingleton<ResourceModule>.Instance.Doober.GetDooberHudRData(type);
			if (!RData.IsNullOrEmpty(dooberRData) && !rDataList.Any((RData r) => r.GUID == dooberRData.GUID))
			{
				PoolManager.Instance.DooberHUDPool.AddPool(dooberRData, 1);
				rDataList.Add(dooberRData);
			}
		});
		yield return PoolManager.Instance.DooberPool.Load();
		yield return PoolManager.Instance.DooberHUDPool.Load();
		// The general pool is filled here but not loaded in this method, and UnloadUnusedAssets
		// does not empty it.
		PoolManager.Instance.GeneralPool.AddPool(MonoSingleton<ResourceModule>.Instance.Booth.GetProgressSliderRData(), 4);
		PoolManager.Instance.DamageVfx.AddPool(MonoSingleton<ResourceModule>.Instance.Booth.GetDamageVfxRData(), 4);
		PoolManager.Instance.HealthBar.AddPool(MonoSingleton<ResourceModule>.Instance.Booth.GetHealthBarRData(), 4);
		PoolManager.Instance.CrowdDieVfxPool.AddPool(MonoSingleton<ResourceModule>.Instance.Crowd.GetCrowdDieVFXResource(), 4);
		// The three pools are all registered first and then loaded one after another.
		yield return PoolManager.Instance.DamageVfx.Load();
		yield return PoolManager.Instance.HealthBar.Load();
		yield return PoolManager.Instance.CrowdDieVfxPool.Load();
		// Loading the critter pool last means it is the final step before the scene counts as
		// preloaded.
		PoolManager.Instance.CritterPool.AddPool(MonoSingleton<ResourceModule>.Instance.Critter.GetCritterPrefab(), 1);
		yield return PoolManager.Instance.CritterPool.Load();
	}

	/// <summary>
	/// Clears every pool filled by PreloadScene except GeneralPool and the bubble pool.
	/// </summary>
	protected override IEnumerator UnloadScene()
	{
		// For each pool, RemoveAllPools runs before Clear.
		PoolManager.Instance.RewardPool.RemoveAllPools();
		PoolManager.Instance.RewardPool.Clear();
		PoolManager.Instance.DooberPool.RemoveAllPools();
		PoolManager.Instance.DooberPool.Clear();
		PoolManager.Instance.DooberHUDPool.RemoveAllPools();
		PoolManager.Instance.DooberHUDPool.Clear();
		PoolManager.Instance.DamageVfx.RemoveAllPools();
		PoolManager.Instance.DamageVfx.Clear();
		PoolManager.Instance.HealthBar.RemoveAllPools();
		PoolManager.Instance.HealthBar.Clear();
		PoolManager.Instance.CrowdDieVfxPool.RemoveAllPools();
		PoolManager.Instance.CrowdDieVfxPool.Clear();
		PoolManager.Instance.AttendantPool.RemoveAllPools();
		PoolManager.Instance.AttendantPool.Clear();
		PoolManager.Instance.CritterPool.RemoveAllPools();
		PoolManager.Instance.CritterPool.Clear();
		// There is nothing to wait on, so the whole unload runs in the coroutine's first step.
		yield break;
	}
}
