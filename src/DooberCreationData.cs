/// <summary>
/// Plain data naming the type, quantity and specific id of a doober to spawn.
/// </summary>
public class DooberCreationData
{
	public EDooberType Type;
	public int Quantity;
	public int SpecificId;
}
