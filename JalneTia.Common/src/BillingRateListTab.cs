/*
 * Billing rate list tabs: Active at zero, Archived at one.
 */
namespace JalneTia;

public enum BillingRateListTab
{
    Active = 0,
    Archived = 1
}
