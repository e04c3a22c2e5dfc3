/*
 * Advances progress whenever InventoryModule reports a staff member added with type Maintenance;
 * other staff types are ignored. The handler is attached in StartMission and detached in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission24 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        MonoSingleton<InventoryModule>.Instance.StaffMemberAdded -= Instance_StaffMemberAdded; 
    }

    protected override void StartMission()
    {
        MonoSingleton<InventoryModule>.Instance.StaffMemberAdded += Instance_StaffMemberAdded; 
    }

    private void Instance_StaffMemberAdded(EStaffs staffType, StaffMemberData arg2, System.Action<int> arg3)
    {
        if(staffType == EStaffs.Maintenance)
        {
            IncrementProgress();
        }
    }
    #endregion
}
