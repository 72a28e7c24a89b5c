/*
 * Document theme tabs: Active at zero, Archived at one.
 */
namespace JalneTia;

public enum DocumentThemeTab
{
    Active = 0,
    Archived = 1
}
