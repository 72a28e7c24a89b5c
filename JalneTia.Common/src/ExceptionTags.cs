/*
 * Five tag values, with implicit underlying numbers zero through four.
 */
namespace JalneTia
{
    public enum ExceptionTags
    {
        MellatraStaff,
        MellatraCustomer,
        ApplicationStateActive,
        ApplicationStateInactive,
        ApplicationStateUnknown
    }
}
