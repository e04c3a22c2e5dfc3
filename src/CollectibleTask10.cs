using BelmeZa;

public class CollectibleTask10 : AbstractCollectibleTask
{
    public override ECollectibleTask Type
    {
        get { return ECollectibleTask.BigDamnCake; }
    }

    protected override void AddListener()
    {
        MonoSingleton<RewardModule>.Instance.OnBigDamnCakeSliceCollected += OnBigDamnCakeSliceCollected;
    }

    protected override void RemoveListener()
    {
        // The module singleton may already be gone during teardown.
        if (MonoSingleton<RewardModule>.IsInstantiated == true)
        {
            MonoSingleton<RewardModule>.Instance.OnBigDamnCakeSliceCollected -= OnBigDamnCakeSliceCollected;
        }
    }

    /// <summary>
    /// Each slice collected counts once per unit of its quantity.
    /// </summary>
    private void OnBigDamnCakeSliceCollected(RewardData aRewardData)
    {
        IncrementProgress(aRewardData.Quantity);
    }
}
