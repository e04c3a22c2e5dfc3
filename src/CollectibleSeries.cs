/// <summary>
/// The player's progress on one collectible series (the series template is
/// com.garrarel.conman.collectible.series.CollectibleSeries): how many of its collectibles are owned,
/// the condition of the complete set (the worst of its collectibles' best conditions; None until
/// all are owned) and the bonus the complete set gives.
/// </summary>
public class CollectibleSeries
{
    public CollectibleSeries(com.garrarel.conman.collectible.series.CollectibleSeries aTemplate)
    {
        Template = aTemplate;
    }

    public com.garrarel.conman.collectible.series.CollectibleSeries Template { get; private set; }

    public int CurrentCount { get; internal set; }

    public int TargetCount { get; internal set; }

    public ECollectibleCondition Condition { get; internal set; }

    public CollectibleAppliedBuff Buff { get; internal set; }

    public bool IsComplete
    {
        get { return TargetCount > 0 && CurrentCount >= TargetCount; }
    }
}
