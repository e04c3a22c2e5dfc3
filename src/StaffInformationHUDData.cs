/// <summary>
/// What the staff information HUD opens on: the staff member's type and id.
/// </summary>
public class StaffInformationHUDData
{
    public EStaffs StaffType;
    public int StaffId;

    public StaffInformationHUDData(EStaffs aStaffType, int aStaffId)
    {
        StaffType = aStaffType;
        StaffId = aStaffId;
    }
}
