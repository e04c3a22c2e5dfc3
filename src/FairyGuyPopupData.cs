/// <summary>
/// Popup data that targets the ScreenPopup layer and reports PopupFairyGuy as its screen type.
/// </summary>
public class FairyGuyPopupData : AbstractPopupData 
{
    public FairyGuyPopupData()
    {
        TargetLayer = ConManScreenManager.Instance.GetLayerByName(ELayer.ScreenPopup.ToString());
    }
    
    public override EScreen GetPopupType()
    {
        return EScreen.PopupFairyGuy;
    }
}
