/// <summary>
/// Pairs a staff type with a member id; -1 means no member.
/// </summary>
public class HumanRessourceStaffData
{
	public EStaffs Type;
	public int Id;

	public HumanRessourceStaffData(EStaffs aType, int aIndex = -1)
	{
		Type = aType;
		Id = aIndex;
	}
}
