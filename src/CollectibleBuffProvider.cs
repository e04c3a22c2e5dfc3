/// <summary>
/// Hands one kind of collectible bonus (ECollectibleBuff) to the object that asked for it
/// (CollectibleBuffSystem.AddProvider). Multiplier is 1 without bonus and grows with each applied
/// bonus of that kind; the buff system keeps it up to date.
/// </summary>
public class CollectibleBuffProvider
{
    public CollectibleBuffProvider(object aOwner, ECollectibleBuff aType)
    {
        Owner = aOwner;
        Type = aType;
        Multiplier = 1f;
    }

    public object Owner { get; private set; }

    public ECollectibleBuff Type { get; private set; }

    public float Multiplier { get; internal set; }
}
