/*
 * Plays pooled combat visual effects whose prefab, duration and hit timing come from a
 * CombatVfxAttribute on each ECombatVfx value. Preload registers a pool of three instances per
 * effect, loads the effect library and creates three defense shield instances. PlayFx takes a
 * pooled instance, attaches and positions it, and wraps its movie clips and particle systems in an
 * FxSystem. On a delayed call it starts them and adds the effect to the static ActiveFxList.
 * LateUpdate then, each frame, starts each effect's hit-trigger coroutine once and fires its
 * callback when Duration elapses or the effect finishes, and stops finished effects and returns
 * them to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.inventory.superfan;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using Math = System.Math;

/// <summary>
/// Read from ECombatVfx members through GetAttributeExt. RDataPath and Name locate the pooled
/// prefab, and a negative Duration (the default -1) makes the effect loop and never finish by
/// itself.
/// </summary>
public class CombatVfxAttribute : Attribute
{
    public string RDataPath;
    public string Name;
    public float Duration;

    public float HitTrigger;
    public int HitCounts;
    public float HitSpacing;

    public CombatVfxAttribute(string aRDataPath, string aName, float aDuration = -1, float aHitTrigger = 0f, int aHitCounts = 1, float aHitSpacing = 1f)
    {
        RDataPath = aRDataPath;
        Name = aName;
        Duration = aDuration;
        // Clamps the hit timing: the delay and spacing are at least 0 and the count is at least 1,
        // so aHitCounts of 0 still produces one hit.
        HitTrigger = Math.Max(0f, aHitTrigger);
        HitCounts = Math.Max(1, aHitCounts);
        HitSpacing = Math.Max(0f, aHitSpacing);
    }
}

public class CombatVfxOperator : MonoSingleton<CombatVfxOperator>
{
    /// <summary>
    /// State for one playing effect. IsTriggerExecuted and IsCallbackCalled keep the hit coroutine
    /// and the callback to one run each, and Elapsed adds Time.deltaTime once per LateUpdate.
    /// </summary>
    public class FxSystem
    {
        public CombatVfxAttribute CombatVfxAttribute;
        public GameObject RootObject;
        public RuntimeMovieClip[] RuntimeMovieClipList;
        public ParticleSystem[] ParticleSystems;
        public Action Callback;
        public Action<bool> HitTrigger;
        public bool IsTriggerExecuted;
        public bool IsCallbackCalled;
        public float Elapsed;
    }

    public DefenseShieldVfx DefenseShieldAVfx { get; private set; }
    public DefenseShieldVfx DefenseShieldBVfx { get; private set; }
    public DefenseShieldVfx DefenseShieldCVfx { get; private set; }

    /// <summary>
    /// Static, so they are shared by the class rather than the instance; OnDestroy clears both. The
    /// second list holds indices of finished effects, removed after the frame's pass.
    /// </summary>
    private static readonly List<FxSystem> ActiveFxList = new List<FxSystem>();
    private static readonly List<int> FxKeyToRemoveList = new List<int>();

    /// <summary>
    /// Indices 0, 1 and 2 map to shields A, B and C; any other index, including negatives, falls
    /// back to A.
    /// </summary>
    public DefenseShieldVfx GetDefenseShieldVfxAtIndex(int aIndex)
    {
        switch (aIndex)
        {
            case 0:
            default:
                return DefenseShieldAVfx;

            case 1:
                return DefenseShieldBVfx;

            case 2:
                return DefenseShieldCVfx;
        }
    }

    protected void OnDestroy()
    {
        Destroy(DefenseShieldAVfx.gameObject);
        Destroy(DefenseShieldBVfx.gameObject);
        Destroy(DefenseShieldCVfx.gameObject);

        ActiveFxList.Clear();
        FxKeyToRemoveList.Clear();

        base.OnDestroy();
    }

    protected override void Init()
    {
    }

    protected void LateUpdate()
    {
        for (int i = 0, l = ActiveFxList.Count; i < l; i++)
        {
            FxSystem fx = ActiveFxList[i];

            // Elapsed is read before this frame's increment, so on the first LateUpdate after
            // start it is 0; a Duration of 0 fires the callback on that first frame.
            float elapsedTime = fx.Elapsed;

            if (!fx.IsTriggerExecuted)
            {
                fx.IsTriggerExecuted = true;
                if (fx.HitTrigger != null)
                {
                    StartCoroutine(ExecuteFxHitTriggersCoroutine(fx));
                }
            }

            // For negative durations this never holds, and CheckIfAnimationIsDone also returns
            // false, so a looping effect's callback is not called here and the effect stays active
            // until StopAllFx.
            if (!fx.IsCallbackCalled && elapsedTime >= fx.CombatVfxAttribute.Duration)
            {
                fx.IsCallbackCalled = true;

                fx.Callback?.Invoke();
            }

            // A finished effect that has not yet fired its callback gets it now, then it is
            // stopped and released to the pool.
            if (CheckIfAnimationIsDone(fx))
            {
                if (!fx.IsCallbackCalled)
                {
                    fx.Callback?.Invoke();
                }

                StopFx(fx);

                FxKeyToRemoveList.Add(i);
            }

            fx.Elapsed += Time.deltaTime;
        }

        // Indices were gathered in ascending order and are removed from the highest down, so each
        // lower index still points at the same item; for example, removing 3 before 1 leaves index
        // 1 unchanged.
        for (int i = FxKeyToRemoveList.Count - 1; i >= 0; i--)
        {
            ActiveFxList.RemoveAt(FxKeyToRemoveList[i]);
        }

        FxKeyToRemoveList.Clear();
    }

    /// <summary>
    /// Coroutine that must finish before PlayFx or the shield getters are used. Every value except
    /// None has its attribute read to register a pool of three prefab instances.
    /// </summary>
    public IEnumerator Preload()
    {
        Array enumArray = Enum.GetValues(typeof(ECombatVfx));
        foreach (ECombatVfx combatVfxValue in enumArray)
        {
            if (combatVfxValue == ECombatVfx.None)
            {
                continue;
            }

            CombatVfxAttribute vfxAttribute = combatVfxValue.GetAttributeExt<CombatVfxAttribute>();
            RData vfxRData = new RData(vfxAttribute.RDataPath, vfxAttribute.Name, typeof(GameObject));

            PoolManager.Instance.CombatPool.AddPool(vfxRData, 3);
        }

        // The effect library loads after all pools are registered, then the shield prefab is
        // instantiated three times, once per shield index.
        yield return MonoSingleton<ResourceModule>.Instance.Combat.CombatVfxLibraryRData.Load();

        var defenseShieldGameObject = (MonoSingleton<ResourceModule>.Instance.Combat.DefenseShieldVfxRData.target as GameObject).Instantiate();
        DefenseShieldAVfx = defenseShieldGameObject.GetComponent<DefenseShieldVfx>();
        defenseShieldGameObject = (MonoSingleton<ResourceModule>.Instance.Combat.DefenseShieldVfxRData.target as GameObject).Instantiate();
        DefenseShieldBVfx = defenseShieldGameObject.GetComponent<DefenseShieldVfx>();
        defenseShieldGameObject = (MonoSingleton<ResourceModule>.Instance.Combat.DefenseShieldVfxRData.target as GameObject).Instantiate();
        DefenseShieldCVfx = defenseShieldGameObject.GetComponent<DefenseShieldVfx>();
    }

    public FxSystem PlayFx(ECombatVfx aCombatVfxAttribute, Transform aTransform, Vector3 aPosition = default, Action aCallback = null, Action<bool> aHitTrigger = null)
    {
        var vfxAttribute = aCombatVfxAttribute.GetAttributeExt<CombatVfxAttribute>();

        // The RData is rebuilt from the same path and name used in Preload, which is how the
        // matching pool is found.
        var baseObject = PoolManager.Instance.CombatPool.GetInstance(new RData(vfxAttribute.RDataPath, vfxAttribute.Name, typeof(GameObject))).transform;
        baseObject.parent = aTransform;
        baseObject.localRotation = Quaternion.identity;
        baseObject.localPosition = aPosition;
        // The x scale copies this operator's own lossyScale.x, while y and z are fixed at 1.
        baseObject.localScale = new Vector3(transform.lossyScale.x, 1f, 1f);

        var runtimeMovieClipList = baseObject.GetComponentsInChildren<RuntimeMovieClip>();
        var particleSystems = baseObject.GetComponentsInChildren<ParticleSystem>();

        FxSystem fxSystem = new FxSystem
        {
            CombatVfxAttribute = vfxAttribute,
            RootObject = baseObject.gameObject,
            RuntimeMovieClipList = runtimeMovieClipList,
            ParticleSystems = particleSystems,
            Callback = aCallback,
            HitTrigger = aHitTrigger,
        };

        // Playback is delayed, and the effect joins ActiveFxList only once it has started, so the
        // done check never sees clips that have not started.
        MonoSingleton<ApplicationManager>.Instance.DelayCall(() =>
        {
            Play(fxSystem);
            ActiveFxList.Add(fxSystem);
        });

        // Returned before playback starts; the effect joins ActiveFxList only when the delayed
        // call runs.
        return fxSystem;
    }

    private static void Play(FxSystem aFxSystem)
    {
        int l = aFxSystem.RuntimeMovieClipList.Length;
        for (int i = 0; i < l; i++)
        {
            RuntimeMovieClip runtimeMovieClip = aFxSystem.RuntimeMovieClipList[i];
            // A negative Duration plays the clip with -1 repeats, so it loops; any other Duration
            // plays it once.
            short numberOfRepeats = (short)(aFxSystem.CombatVfxAttribute.Duration < 0 ? -1 : 1);
            try
            {
                // GotoAndStop at frame 0 before GotoAndPlay rewinds a reused pooled clip. An
                // exception from one clip is caught, so the other clips and the particle systems
                // still start.
                runtimeMovieClip.GotoAndStop(runtimeMovieClip.animDataId, 0, 0, 0, -1, loop: true);
                runtimeMovieClip.GotoAndPlay(runtimeMovieClip.animDataId, 0, -1, numberOfRepeats, loop: true);
            }
            catch (Exception e)
            {
                string error = $"Invalid Combat VFX: {e.Message}. Skeleton: {runtimeMovieClip.skeletonDataId}, Skin: {runtimeMovieClip.skinDataId}, Animation: {runtimeMovieClip.animDataId}";
            }
        }

        l = aFxSystem.ParticleSystems.Length;
        for (int j = 0; j < l; j++)
        {
            ParticleSystem particleSystem = aFxSystem.ParticleSystems[j];
            particleSystem.time = 0;
            particleSystem.Play();
        }
    }

    /// <summary>
    /// Stops and releases every active effect without calling their callbacks, then empties the
    /// list.
    /// </summary>
    public void StopAllFx()
    {
        for (int i = 0, l = ActiveFxList.Count; i < l; i++)
        {
            FxSystem fx = ActiveFxList[i];
            StopFx(fx);
        }

        ActiveFxList.Clear();
    }

    /// <summary>
    /// Null checks skip components that have since been destroyed; the root object always goes back
    /// to the combat pool.
    /// </summary>
    public static void StopFx(FxSystem aFx)
    {
        RuntimeMovieClip[] runtimeMovieClipList = aFx.RuntimeMovieClipList;
        int l = runtimeMovieClipList.Length;
        for (int i = 0; i < l; i++)
        {
            RuntimeMovieClip runtimeMovieClip = runtimeMovieClipList[i];
            if (runtimeMovieClip != null)
            {
                runtimeMovieClip.Stop();
            }
        }

        var particleList = aFx.ParticleSystems;
        l = particleList.Length;
        for (int i = 0; i < l; i++)
        {
            ParticleSystem particle = particleList[i];
            if (particle != null)
            {
                particle.time = 0;
                particle.Stop();
            }
        }

        PoolManager.Instance.CombatPool.ReleaseInstance(aFx.RootObject);
    }

    /// <summary>
    /// An effect is done only when its Duration is not negative, every clip's progress has reached
    /// 1 and no particle system is alive. Any exception while checking counts as not done.
    /// </summary>
    private static bool CheckIfAnimationIsDone(FxSystem aFx)
    {
        if (aFx.CombatVfxAttribute.Duration < 0)
        {
            return false;
        }

        try
        {
            RuntimeMovieClip[] runtimeMovieClipList = aFx.RuntimeMovieClipList;
            int l = runtimeMovieClipList.Length;
            for (int i = 0; i < l; i++)
            {
                RuntimeMovieClip runtimeMovieClip = runtimeMovieClipList[i];
                if (runtimeMovieClip.progress < 1)
                {
                    return false;
                }
            }

            ParticleSystem[] particleList = aFx.ParticleSystems;
            l = particleList.Length;
            for (int i = 0; i < l; i++)
            {
                ParticleSystem particle = particleList[i];
                if (particle.IsAlive())
                {
                    return false;
                }
            }
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Waits HitTrigger seconds, then calls the hit action HitCounts times, HitSpacing seconds
    /// apart. The argument tells whether more hits follow, so HitCounts 3 gives true, true, false.
    /// It runs on the operator, not on the effect.
    /// </summary>
    private static IEnumerator ExecuteFxHitTriggersCoroutine(FxSystem aFxSystem)
    {
        var properties = aFxSystem.CombatVfxAttribute;

        yield return new WaitForSeconds(properties.HitTrigger);

        int triggersLeft = properties.HitCounts;
        while (triggersLeft > 0)
        {
            triggersLeft--;

            aFxSystem.HitTrigger(triggersLeft > 0);

            yield return new WaitForSeconds(properties.HitSpacing);
        }
    }
}

public static class ECombatVfxExtensions
{
    /// <summary>
    /// Returns the Duration from the value's CombatVfxAttribute, so negative means a looping
    /// effect.
    /// </summary>
    public static float Duration(this ECombatVfx aInstance)
    {
        var vfxAttribute = aInstance.GetAttributeExt<CombatVfxAttribute>();
        return vfxAttribute.Duration;
    }
}
