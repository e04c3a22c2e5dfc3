using System.Collections.Generic;
using com.garrarel.conman.collectible.buff;

/// <summary>
/// Keeps the collectible bonuses in force (from completed tasks and series) and the providers that
/// other modules hold. A provider's multiplier is 1 plus the sum of the percentages of the applied
/// bonuses of its kind: two bonuses of 10 and 15 give 1.25.
/// </summary>
public class CollectibleBuffSystem
{
    private readonly List<CollectibleBuffProvider> mProviderList = new List<CollectibleBuffProvider>();
    private readonly List<CollectibleAppliedBuff> mAppliedBuffList = new List<CollectibleAppliedBuff>();

    public Dictionary<int, CollectibleBuff> TemplateById { get; private set; }

    public List<CollectibleAppliedBuff> AppliedBuffList
    {
        get { return mAppliedBuffList; }
    }

    public CollectibleBuffSystem()
    {
        TemplateById = new Dictionary<int, CollectibleBuff>();
    }

    public void SetTemplateList(List<CollectibleBuff> aTemplateList)
    {
        TemplateById.Clear();
        if (aTemplateList != null)
        {
            aTemplateList.ForEach(template => TemplateById[template.referenceId] = template);
        }
    }

    public CollectibleBuffProvider AddProvider(object aOwner, ECollectibleBuff aType)
    {
        CollectibleBuffProvider provider = new CollectibleBuffProvider(aOwner, aType);
        mProviderList.Add(provider);
        Refresh(provider);
        return provider;
    }

    /// <summary>
    /// Applies the bonus with the given template id at the given condition; null for an unknown
    /// template or a locked condition.
    /// </summary>
    public CollectibleAppliedBuff ApplyBuff(int aBuffReferenceId, ECollectibleCondition aCondition)
    {
        CollectibleBuff template;
        if (aCondition <= ECollectibleCondition.None || !TemplateById.TryGetValue(aBuffReferenceId, out template))
        {
            return null;
        }

        CollectibleAppliedBuff buff = new CollectibleAppliedBuff(template, aCondition);
        mAppliedBuffList.Add(buff);
        RefreshAll();
        return buff;
    }

    public void RemoveBuff(CollectibleAppliedBuff aBuff)
    {
        if (aBuff != null && mAppliedBuffList.Remove(aBuff))
        {
            RefreshAll();
        }
    }

    public void Clear()
    {
        mAppliedBuffList.Clear();
        RefreshAll();
    }

    public float GetMultiplier(ECollectibleBuff aType)
    {
        double percentage = 0;
        foreach (CollectibleAppliedBuff buff in mAppliedBuffList)
        {
            if (buff.Type == aType)
            {
                percentage += buff.Percentage;
            }
        }
        return (float)(1 + percentage / 100);
    }

    public void RefreshAll()
    {
        mProviderList.ForEach(Refresh);
    }

    private void Refresh(CollectibleBuffProvider aProvider)
    {
        aProvider.Multiplier = GetMultiplier(aProvider.Type);
    }
}
