
/// <summary>
/// Holds which collection the screen shows (Normal or Series), the series id, the target
/// collectible id and the condition tab. SetTargetCollectible raises Ready on its first call and
/// Updated on later ones. SetTargetSeries raises Ready every time, so the view rebuilds.
/// SetConditionTab always raises Updated. IsReady is set only after RaiseModelReady, so Ready
/// handlers run while it is still false.
/// </summary>
public class CollectibleCollectionModel : BaseModel
{
    public ECollectibleType Type { get; private set; }
    public int SeriesId { get; private set; }
    public int TargetId { get; private set; }
    public ECollectibleCondition Condition { get; private set; }

    protected override void Destroy()
    {

    }

    protected override void OnRequiredDataFetched()
    {

    }

    public void SetTargetCollectible(int aCollectible)
    {
        Type = ECollectibleType.Normal;
        TargetId = aCollectible;

        if (IsReady)
        {
            RaiseModelUpdated();
        }
        else
        {
            RaiseModelReady();
            IsReady = true;
        }
    }

    public void SetTargetSeries(int aSeries, int aCollectible)
    {
        Type = ECollectibleType.Series;
        SeriesId = aSeries;
        TargetId = aCollectible;

        RaiseModelReady();
        IsReady = true;
    }

    public void SetConditionTab(ECollectibleCondition aCondition)
    {
        Condition = aCondition;
        RaiseModelUpdated();
    }
}
