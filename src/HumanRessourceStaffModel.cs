/*
 * Holds the staff type and member that the staff details screen is showing. Setting Data is the
 * only place mSelectedStaff gets resolved. That resolution uses CrowdComponent by id, or sets it
 * to null for a negative id, and then raises the model update. Properties keyed on the type
 * dispatch to InventoryModule or CrowdComponent for Maintenance, Security or Promo, and fall back
 * to -1, ECurrencyType.None or null for any other type. Most member properties read mSelectedStaff
 * without a null check, so they need a selected member.
 */
using BelmeZa;
using com.garrarel.conman.inventory.staff.task;
using System.Collections.Generic;
using UnityEngine;

public class HumanRessourceStaffModel : BaseModel
{
	/// <summary>
	/// Public field, but the Data setter overwrites it on every assignment.
	/// </summary>
	public AbstractStaffController mSelectedStaff;
	private HumanRessourceStaffData mData;

	public HumanRessourceStaffData Data
	{
		get { return mData; }
		set 
		{ 
			mData = value;
			// Any Id of 0 or more is treated as a member id; -1, the HumanRessourceStaffData
			// default, means no member.
			if(mData.Id >= 0)
			{
				mSelectedStaff = CrowdComponent.Instance.GetStaffById(mData.Id);
			}
			else
			{
				mSelectedStaff = null;
			}

			// Raised after mSelectedStaff is updated, so listeners read the new member rather than
			// the previous one.
			RaiseModelUpdated();
		}
	}

	public EStaffs SelectedStaffType
	{
		get { return mSelectedStaff.Properties.Type; }
	}

	public List<StaffTask> SelectedStaffTaskList
	{
		get { return mSelectedStaff.StaffTaskList; }
	}

	public string SelectedStaffName
	{
		// An empty string stands in for the name when no member is selected, unlike most
		// properties here.
		get { return mSelectedStaff != null ? mSelectedStaff.Properties.Name : string.Empty; }
	}

	public string SelectedStaffDescription
	{
		get { return mSelectedStaff != null ? mSelectedStaff.Properties.Description : string.Empty; }
	}

	public int SelectedStaffRemainingTaskCount
	{
		get { return mSelectedStaff.Properties.RemainingTaskCount; }
	}
	
	public int SelectedStaffTaskSpeedUpCost
	{
		get
		{
			// The rush cost comes from EconomyModule, based on the time left on the member's task
			// timer.
			return MonoSingleton<EconomyModule>.Instance.GetRushCostForRemainingTime(mSelectedStaff.TaskSystem.SimpleTimer);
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
			// Returns 0 when no member is selected or the member has no task; otherwise it returns
			// the fraction of time remaining, for example 30 left of 120 gives 0.25.
			if(mSelectedStaff == null || mSelectedStaff.TaskSystem.AssignedTask == null)
				return 0f;

			float timeLeft = mSelectedStaff.TaskSystem.SimpleTimer.TimeLeft/mSelectedStaff.TaskSystem.SimpleTimer.InitialTime ;
			
			return timeLeft;
		}
	}
	
	public float SelectedStaffTaskTimeLeft
	{
		get
		{
			return mSelectedStaff.TaskSystem.SimpleTimer.TimeLeft;
		}
	}

	public int StaffHiringCost
	{
		get 
		{
			// -1 stands in for a cost on types not listed here.
			switch(mData.Type)
			{
				case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.GetMaintenanceStaffCost();
				case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.GetSecurityStaffCost();
				case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.GetPromoStaffCost();
				default: return -1;
			}
		}
	}

	public ECurrencyType StaffHiringCostCurrency
	{
		get 
		{
			switch(mData.Type)
			{
				case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.GetMaintenanceStaffCurrencyType();
				case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.GetSecurityStaffCurrencyType();
				case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.GetPromoStaffCurrencyType();
				default: return ECurrencyType.None;
			}
		}
	}

	public int OwnedStaffCount
	{
		get 
		{
			switch(mData.Type)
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
			switch(mData.Type)
			{
				case EStaffs.Maintenance: return MonoSingleton<InventoryModule>.Instance.AvailableMaintenanceStaffMembersCount;
				case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.AvailableSecurityStaffMembersCount;
				case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.AvailablePromoStaffMembersCount;
				default: return -1;
			}
		}
	}

	public bool IsPermanent
	{
		get { return mSelectedStaff != null && mSelectedStaff.Properties.IsPermanent; }
	}

	public EGender Gender
	{
        get
        {
            return mSelectedStaff.Properties.Gender;
        }
	}

	public string ReferenceString
	{
		get
        {
            return mSelectedStaff.Properties.ReferenceString;
        }
	}

	public int CharacterReferenceIdentifier
	{
        get
        {
            return mSelectedStaff.Properties.CharacterReferenceIdentifier;
        }
	}

	public List<IStaffScrollItem> OwnedStaffList
	{
		get
		{
			// Builds a new list on every read, copying CrowdComponent's list for the type item by
			// item and fetching that list again on each pass.
			List<IStaffScrollItem> _list = new List<IStaffScrollItem>();

			switch(mData.Type)
			{
				case EStaffs.Maintenance: 
				{
					for(int i = 0; i < CrowdComponent.Instance.GetMaintenanceStaffList().Count; i++)
					{
						_list.Add(CrowdComponent.Instance.GetMaintenanceStaffList()[i]);
					}

					return _list;
				}
				case EStaffs.Security: 
				{
					for(int i = 0; i < CrowdComponent.Instance.GetSecurityStaffList().Count; i++)
					{
						_list.Add(CrowdComponent.Instance.GetSecurityStaffList()[i]);
					}
					return _list;
				}

				case EStaffs.Promo: 
				{
					for(int i = 0; i < CrowdComponent.Instance.GetPromoStaffList().Count; i++)
					{
						_list.Add(CrowdComponent.Instance.GetPromoStaffList()[i]);
					}
					return _list;
				}

				// Other types give null rather than an empty list.
				default: 
					return null;
			}
		}
	}

	public StaffMember GetStaffDetailsPerId(int aId)
	{
		// Looks the member up in InventoryModule by the type in Data, so the same id can mean
		// different members on different tabs.
		switch(Data.Type)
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
