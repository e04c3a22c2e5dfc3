/// <summary>
/// Binds the module configuration base to the maintenance staff configuration type.
/// </summary>
public class MaintenanceConfiguration : AbstractModuleConfiguration<com.garrarel.conman.inventory.staff.maintenance.configuration.MaintenanceStaffConfiguration>
{
}
