/*
 * Email template list tabs: Active at zero, Archived at one.
 */
namespace JalneTia;

public enum EmailTemplateListTab
{
    Active = 0,
    Archived = 1
}
