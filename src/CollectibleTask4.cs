/*
 * Collectible task that advances by each booth sale's amount, listening for the BoothSaleCompleted
 * message while it is active.
 */
using BelmeZa;

public class CollectibleTask4 : AbstractCollectibleTask
{
    public override ECollectibleTask Type
    {
        get { return ECollectibleTask.EarnSoftCurrency; }
    }

    protected override void AddListener()
    {
        Messenger.AddListener<int>("BoothSaleCompleted", OnBoothSaleCompleted);
    }

    protected override void RemoveListener()
    {
        Messenger.RemoveListener<int>("BoothSaleCompleted", OnBoothSaleCompleted);
    }

    /// <summary>
    /// Progress grows by the sale value passed in, not by a fixed step per sale.
    /// </summary>
    private void OnBoothSaleCompleted(int aSale)
    {
        IncrementProgress(aSale);
    }
}
