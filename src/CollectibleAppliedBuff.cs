using com.garrarel.conman.collectible.buff;

/// <summary>
/// A collectible bonus in force: its template and the condition it was earned at, which picks the
/// template's used, mint or signed percentage.
/// </summary>
public class CollectibleAppliedBuff
{
    public CollectibleAppliedBuff(CollectibleBuff aTemplate, ECollectibleCondition aCondition)
    {
        Template = aTemplate;
        Condition = aCondition;
    }

    public CollectibleBuff Template { get; private set; }

    public ECollectibleCondition Condition { get; set; }

    public ECollectibleBuff Type
    {
        get { return (ECollectibleBuff)Template.buffType; }
    }

    /// <summary>
    /// The bonus in percent for the current condition.
    /// </summary>
    public double Percentage
    {
        get
        {
            switch (Condition)
            {
                case ECollectibleCondition.Mint:
                    return Template.mintBuffMultiplier;
                case ECollectibleCondition.Signed:
                    return Template.signedBuffMultiplier;
                case ECollectibleCondition.Used:
                    return Template.usedBuffMultiplier;
                default:
                    return 0;
            }
        }
    }
}
