/*
 * Reads staff counts per type straight from InventoryModule each time a getter is called, so
 * nothing is cached. The selection view uses the Available values as the number of places and the
 * Hired values as members already hired.
 */
using UnityEngine;
using BelmeZa;

public class HumanRessourceStaffSelectionModel : BaseModel 
{
	public int MaintenanceStaffAvailableCount
	{
		get { return MonoSingleton<InventoryModule>.Instance.AvailableMaintenanceStaffMembersCount; }
	}

	public int MaintenanceStaffHiredCount
	{
		get { return MonoSingleton<InventoryModule>.Instance.OwnedMaintenanceStaffMembersCount; }
	}

	public int SecurityStaffAvailableCount
	{
		get { return MonoSingleton<InventoryModule>.Instance.AvailableSecurityStaffMembersCount; }
	}

	public int SecurityStaffHiredCount
	{
		get { return MonoSingleton<InventoryModule>.Instance.OwnedSecurityStaffMembersCount; }
	}

	public int PromoStaffAvailableCount
	{
		get { return MonoSingleton<InventoryModule>.Instance.AvailablePromoStaffMembersCount; }
	}

	public int PromoStaffHiredCount
	{
		get { return MonoSingleton<InventoryModule>.Instance.OwnedPromoStaffMembersCount; }
	}

	protected override void Destroy()
	{
	}
}
