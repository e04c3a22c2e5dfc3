/*
 * Keeps one runtime entry per collectible series template, counting how many of the series'
 * collectibles are unlocked and holding the buff granted for the series. Refresh reads the series'
 * templates and unlocked collectibles from the module and stores both counts on the entry. Once
 * the series is complete, Refresh derives a condition from the owned collectibles, and a change in
 * that condition or in buff presence swaps the buff through the module's buff system.
 * CompleteSeries and ResetSeries only collect or uncollect through the module, so counts and buff
 * are updated here only when Refresh runs.
 */
using System.Collections.Generic;
using com.garrarel.conman.collectible.type;

/// <summary>
/// Follows the collectible series: counts the owned collectibles of each, and applies the series
/// bonus at the set's condition once every collectible of the series is owned.
/// </summary>
public class CollectibleSeriesSystem
{
    /// <summary>
    /// Supplies the series templates, the unlocked collectibles and the buff system, so every count
    /// and buff in this class goes through it.
    /// </summary>
    private readonly CollectibleModule mModule;

    /// <summary>
    /// Rebuilt whole by SetTemplateList, with one entry per template; GetSeries returns the first
    /// entry whose template reference id matches.
    /// </summary>
    public List<CollectibleSeries> SeriesList { get; private set; }

    public CollectibleSeriesSystem(CollectibleModule aModule)
    {
        mModule = aModule;
        SeriesList = new List<CollectibleSeries>();
    }

    public void SetTemplateList(List<com.garrarel.conman.collectible.series.CollectibleSeries> aTemplateList)
    {
        // Buffs of the outgoing series are removed before the list is cleared, because afterwards
        // nothing holds a reference to them.
        SeriesList.ForEach(series => mModule.BuffSystem.RemoveBuff(series.Buff));
        SeriesList.Clear();
        // A null template list leaves the list empty, so the RefreshAll below does nothing.
        if (aTemplateList != null)
        {
            aTemplateList.ForEach(template => SeriesList.Add(new CollectibleSeries(template)));
        }
        RefreshAll();
    }

    public CollectibleSeries GetSeries(int aSeriesReferenceId)
    {
        return SeriesList.Find(series => series.Template.referenceId == aSeriesReferenceId);
    }

    /// <summary>
    /// Only collectibles that the module reports as unlocked are returned; templates without an
    /// unlocked collectible are skipped, so the result can be shorter than the template list.
    /// </summary>
    public List<Collectible> GetCollectibleListBySeries(int aSeriesReferenceId)
    {
        List<Collectible> result = new List<Collectible>();
        foreach (AbstractCollectible template in mModule.GetTemplateListFromSeries(aSeriesReferenceId))
        {
            Collectible collectible = mModule.GetUnlockedCollectible(template.referenceId);
            if (collectible != null)
            {
                result.Add(collectible);
            }
        }
        return result;
    }

    /// <summary>
    /// Gives the player every collectible of the series at the given condition.
    /// </summary>
    public void CompleteSeries(int aSeriesReferenceId, int aCondition)
    {
        mModule.GetTemplateListFromSeries(aSeriesReferenceId).ForEach(template => mModule.Collect(template.referenceId, aCondition));
    }

    public void ResetSeries(int aSeriesReferenceId)
    {
        mModule.GetTemplateListFromSeries(aSeriesReferenceId).ForEach(template => mModule.Uncollect(template.referenceId));
    }

    public void RefreshAll()
    {
        SeriesList.ForEach(Refresh);
    }

    /// <summary>
    /// An unknown series id is ignored.
    /// </summary>
    public void Refresh(int aSeriesReferenceId)
    {
        CollectibleSeries series = GetSeries(aSeriesReferenceId);
        if (series != null)
        {
            Refresh(series);
        }
    }

    private void Refresh(CollectibleSeries aSeries)
    {
        // Both lists come from the module on every call, so a refresh always reflects the current
        // unlocked state rather than cached counts.
        List<AbstractCollectible> templateList = mModule.GetTemplateListFromSeries(aSeries.Template.referenceId);
        List<Collectible> ownedList = GetCollectibleListBySeries(aSeries.Template.referenceId);

        // The counts are stored on the series before IsComplete is read just below.
        aSeries.TargetCount = templateList.Count;
        aSeries.CurrentCount = ownedList.Count;

        // The series condition is the lowest of the owned collectibles' highest conditions,
        // starting from Signed as the ceiling; an incomplete series stays at None.
        ECollectibleCondition condition = ECollectibleCondition.None;
        if (aSeries.IsComplete)
        {
            condition = ECollectibleCondition.Signed;
            ownedList.ForEach(collectible =>
            {
                ECollectibleCondition best = (ECollectibleCondition)collectible.GetHighestCondition();
                if (best < condition)
                {
                    condition = best;
                }
            });
        }

        // Nothing changes when the condition is the same and a buff is held exactly when the
        // condition is above None.
        if (condition == aSeries.Condition && (aSeries.Buff != null) == (condition > ECollectibleCondition.None))
        {
            return;
        }

        aSeries.Condition = condition;
        // The old buff is removed before the new one is applied for the new condition, so a series
        // never holds two buffs.
        mModule.BuffSystem.RemoveBuff(aSeries.Buff);
        aSeries.Buff = mModule.BuffSystem.ApplyBuff(aSeries.Template.buffReferenceId, condition);
    }
}
