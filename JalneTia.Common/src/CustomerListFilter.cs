/*
 * Customer list filters: all active customers or archived ones.
 */
namespace JalneTia;

public enum CustomerListFilter
{
    AllActive = 0,
    Archived = 1
}
