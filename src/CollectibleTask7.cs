/*
 * Collectible task that calls IncrementProgress on every MealServed message while its listener is
 * attached.
 */
using BelmeZa;

public class CollectibleTask7 : AbstractCollectibleTask
{
    public override ECollectibleTask Type
    {
        get { return ECollectibleTask.SellMeal; }
    }

    protected override void AddListener()
    {
        Messenger.AddListener("MealServed", IncrementProgress);
    }

    protected override void RemoveListener()
    {
        Messenger.RemoveListener("MealServed", IncrementProgress);
    }
}
