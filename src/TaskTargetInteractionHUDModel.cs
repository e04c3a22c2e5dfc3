/*
 * Exposes the HUD data to the view as derived values. Data must be set before any property is
 * read, because each one dereferences it.
 */
using BelmeZa;

public class TaskTargetInteractionHUDModel : BaseModel
{
    public TaskTargetInteractionHUDData Data;

    public int SpeedUpCost
    {
        get
        {
            return Data.SpeedUpPrice;
        }
    }

    public bool CanRushTask
    {
        get
        {
            // Allows the rush when the hard currency covers the cost exactly or more. For example,
            // 50 against a cost of 50 passes, and 49 fails.
            return InventoryModule.Instance.GetCurrency(ECurrencyType.Hard).Quantity - SpeedUpCost >= 0;
        }
    }

    public bool IsRushTaskButtonDisplayed
    {
        get
        {
            return Data.DisplayRushTaskOption;
        }
    }

    public float RemainingTime
    {
        get
        {
            return Data.RemainingTime.TimeLeft;
        }
    }

    protected override void Destroy()
    {
    }
}
