/*
 * Decides whether the current mission can be skipped: never when skipping is disabled, always when
 * a skip is forced, and otherwise once the cooldown since the last skip has run out. The cooldown
 * uses the buff provider, which is registered only when the first template update arrives after
 * Start.
 */
using BelmeZa;
using UnityEngine;

public class MissionSkipProvider : MonoBehaviour
{
    public bool IsSkippingEnabled = true;

    public bool   IsSkipForced;
    public double LastMissionSkipTimestamp;

    private CollectibleBuffProvider mCollectibleBuffProvider;

    public bool IsMissionSkippable
    {
        get
        {
            if (!IsSkippingEnabled)
            {
                return false;
            }

            if (IsSkipForced)
            {
                return true;
            }
            
            // Cooldown in milliseconds divided by the buff multiplier; 30 minutes with multiplier
            // 2 allows a skip 900,000 ms after the last one.
            double skippableTimestamp = LastMissionSkipTimestamp + MonoSingleton<MissionModule>.Instance.Configuration.minutesToNextSkip * 60000 / mCollectibleBuffProvider.Multiplier;
            double nextMissionSkippableDifference = MonoSingleton<TimeModule>.Instance.GetTimestampDifference(skippableTimestamp);

            return nextMissionSkippableDifference <= 0;
        }
    }

    private void Start()
    {
        MonoSingleton<TemplateManager>.Instance.OnTemplateFilesUpdated += OnTemplateFilesUpdated;
    }

    private void OnTemplateFilesUpdated(ETemplateErrorCode aCode)
    {
        // Unsubscribes first so the buff provider is added only once.
        MonoSingleton<TemplateManager>.Instance.OnTemplateFilesUpdated -= OnTemplateFilesUpdated;
        mCollectibleBuffProvider = MonoSingleton<CollectibleModule>.Instance.BuffSystem.AddProvider(this, ECollectibleBuff.SkipMissionCooldown);
    }
}
