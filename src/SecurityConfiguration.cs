/// <summary>
/// Binds the module configuration base to the security staff configuration type.
/// </summary>
public class SecurityConfiguration : AbstractModuleConfiguration<com.garrarel.conman.inventory.staff.security.configuration.SecurityStaffConfiguration>
{
}
