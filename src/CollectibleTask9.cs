/*
 * Collectible task with no listeners, so nothing here ever changes its progress.
 */
using BelmeZa;

public class CollectibleTask9 : AbstractCollectibleTask
{
    public override ECollectibleTask Type
    {
        get { return ECollectibleTask.OrganicSausage; }
    }

    protected override void AddListener()
    {
        
    }

    protected override void RemoveListener()
    {
        
    }
}
