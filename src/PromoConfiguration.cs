/// <summary>
/// Binds the module configuration base to the promo staff configuration type.
/// </summary>
public class PromoConfiguration : AbstractModuleConfiguration<com.garrarel.conman.inventory.staff.promo.configuration.PromoStaffConfiguration>
{
}
