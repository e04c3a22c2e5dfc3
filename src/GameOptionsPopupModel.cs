/// <summary>
/// Model of the options popup: the settings it shows are read by the view from the save module,
/// so it is ready at once.
/// </summary>
public class GameOptionsPopupModel : BaseModel
{
	protected override void Destroy()
	{
	}
}
