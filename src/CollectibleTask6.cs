/*
 * Collectible task that counts superfans at max rank. It seeds the count from the current superfan
 * list, then calls IncrementProgress on each SuperfanReachedMaxRank message; RefreshProgress
 * recounts from the list.
 */
using BelmeZa;
using AllalorTools;

public class CollectibleTask6 : AbstractCollectibleTask
{
    public override ECollectibleTask Type
    {
        get { return ECollectibleTask.MaxRankSuperfan; }
    }

    protected override void AddListener()
    {
        // Seeding before listening means superfans already at max rank still count.
        SetProgress(MonoSingleton<SuperfanModule>.Instance.SuperfanList.CountAll((superfan) => superfan.Progression.IsMaxRank));
        Messenger.AddListener("SuperfanReachedMaxRank", IncrementProgress);
    }

    protected override void RemoveListener()
    {
        Messenger.RemoveListener("SuperfanReachedMaxRank", IncrementProgress);
    }

    public override void RefreshProgress()
    {
        SetProgress(MonoSingleton<SuperfanModule>.Instance.SuperfanList.CountAll((superfan) => superfan.Progression.IsMaxRank));
    }
}
