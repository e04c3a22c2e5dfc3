/// <summary>
/// A model with no state; its setup and teardown do nothing.
/// </summary>
public class ItemDescriptionPopupHUDModel : BaseModel
{
    protected override void Destroy()
    {
    
    }

    public override void Initialize()
    {
       
    }
}
