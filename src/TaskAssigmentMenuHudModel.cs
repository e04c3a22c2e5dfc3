/*
 * View model for the staff task-assignment menu. Setting Data resolves the selected staff member
 * from CrowdComponent and raises a model update. The getters read that staff member's task timer
 * and properties or, according to the data's staff type, hiring and ownership figures from
 * InventoryModule. Only Maintenance, Security and Promo are mapped; other types get sentinel
 * results.
 */
using com.garrarel.conman.inventory.staff;
using System.Collections.Generic;
using BelmeZa;

public class TaskAssigmentMenuHudModel : BaseModel
{
/// <summary>
/// Keeps its previous value when Data is set with a negative StaffId; every SelectedStaff getter
/// dereferences it, so a staff member must already have been resolved.
/// </summary>
public AbstractStaffController mSelectedStaff;
TaskAssigmentMenuData mData;

    public TaskAssigmentMenuData Data
    {
        get { return mData; }
        set
        {
            mData = value;
            // A negative id skips the lookup, but the update is still raised.
            if (value.StaffId >= 0)
            {
                mSelectedStaff = CrowdComponent.Instance.GetStaffById(mData.StaffId);
             
            }
            RaiseModelUpdated();
        }
    }

    public string SelectedStaffActiveTaskName
    {
        get
        {
            return mSelectedStaff.TaskSystem.GetAssignedTaskName();
        }
    }

    public EStaffs SelectedStaffType
    {
        get
        {
            return mData.StaffType;
        }
    }

    public string SelectedStaffName
    {
        get
        {
            return mSelectedStaff.Properties.Name;
        }
    }

    public int SelectedStaffRemainingTaskCountTaskCount
    {
        get
        {
            return mSelectedStaff.Properties.RemainingTaskCount;
        }
    }

    public bool SelectedStaffIsAtTask
    {
        get
        {
            return mSelectedStaff.TaskSystem.AssignedTask != null;
        }
    }
    public float SelectedStaffTaskTimeLeftNormalized
    {
        get
        {
            // Fraction of the task timer left: for example, 30 left of an initial 120 gives 0.25;
            // a zero InitialTime makes the float division yield infinity or NaN instead of
            // throwing.
            var MAtoRet = (float)(mSelectedStaff.TaskSystem.SimpleTimer.TimeLeft) / (float)(mSelectedStaff.TaskSystem.SimpleTimer.InitialTime);
            return MAtoRet;
        }
    }
    public List<StaffSlot> StaffHiringRequirementList
    {
        get
        {
            // null for staff types without a hiring configuration here.
            switch (mData.StaffType)
            {
                case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.MaintenanceStaffConfiguration.staffSlotList;
                case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.SecurityStaffConfiguration.staffSlotList;
                case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.PromoStaffConfiguration.staffSlotList;

                default: return null;
            }
        }
    }

    public float SelectedStaffTaskTimeLeft
    {
        get
        {
            return mSelectedStaff.TaskSystem.SimpleTimer.TimeLeft;
        }
    }
    public ECurrencyType GetStaffHiringCurrencyType
    {
        get
        {
            // Types other than the three staff kinds give ECurrencyType.None.
            switch (mData.StaffType)
            {
                case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.GetMaintenanceStaffCurrencyType();
                case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.GetSecurityStaffCurrencyType();
                case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.GetPromoStaffCurrencyType();

                default: return ECurrencyType.None;
            }
        }
    }
    public int GetStaffHiringCost
    {
        get
        {
            // -1 marks a staff type with no known cost, as in the count getters below.
            switch (mData.StaffType)
            {
                case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.GetMaintenanceStaffCost();
                case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.GetSecurityStaffCost();
                case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.GetPromoStaffCost();

                default: return -1;
            }
        }
    }

    public int OwnedStaffCount
    {
        get
        {
            // Owned count per staff type, or -1 for unmapped types.
            switch (mData.StaffType)
            {
                case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.OwnedMaintenanceStaffMembersCount;
                case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.OwnedSecurityStaffMembersCount;
                case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.OwnedPromoStaffMembersCount;

                default: return -1;
            }
        }
    }
    public int AvailableStaffCount
    {
        get
        {
            // Available count per staff type; -1 means the type was not recognised.
            switch (mData.StaffType)
            {
                case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.AvailableMaintenanceStaffMembersCount;
                case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.AvailableSecurityStaffMembersCount;
                case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.AvailablePromoStaffMembersCount;

                default: return -1;
            }
        }
    }
    public List<AbstractStaffController> OwnedStaffList
    {
        get
        {
            // FindAll builds a new list on each read, filtered to staff whose type matches the
            // current data.
            return CrowdComponent.Instance.StaffList.FindAll(a => a.Properties.Type == mData.StaffType);
        }
    }
    public StaffMember GetStaffDetailsPerId(int aId)
    {
        // Looks up the member in the inventory list for the current staff type; unmapped types
        // give null.
        switch (Data.StaffType)
        {
            case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.GetMaintenanceStaffMemberById(aId);
            case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.GetSecurityStaffMemberById(aId);
            case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.GetPromoStaffMemberById(aId);

            default: return null;
        }
    }
	protected override void Destroy()
	{
	}

}
