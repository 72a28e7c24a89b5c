/*
 * A static lookup from each staff member Role to the StatusBadgeProperties that draw its badge: a
 * colour from StyleHelper and a label from AppStrings.
 */
using System.Runtime.CompilerServices;

namespace JalneTia;

public static class DefaultStaffMemberRoleIds
{
    /// <summary>
    /// Nine roles have entries. None and NoAccess also pass Coal as a third argument, while the
    /// rest use the constructor's default. Looking up a Role without an entry through the indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<Role, StatusBadgeProperties>
        StaffMemberRole { get; } = new()
        {{
            Role.None,
            new StatusBadgeProperties(StyleHelper.Aluminium, AppStrings.None, StyleHelper.Coal)
        }, {
            Role.NoAccess,
            new StatusBadgeProperties(StyleHelper.Spark, AppStrings.NoAccessRole, StyleHelper.Coal)
        }, {
            Role.Basic,
            new StatusBadgeProperties(StyleHelper.ScrewDriver, AppStrings.BasicRole)
        }, {
            Role.Standard,
            new StatusBadgeProperties(StyleHelper.Blue, AppStrings.StandardRole)
        }, {
            Role.Advanced,
            new StatusBadgeProperties(StyleHelper.Soap, AppStrings.AdvancedRole)
        }, {
            Role.Office,
            new StatusBadgeProperties(StyleHelper.Teal, AppStrings.OfficeRole)
        }, {
            Role.Admin,
            new StatusBadgeProperties(StyleHelper.IcePack, AppStrings.AdminRole)
        }, {
            Role.Custom,
            new StatusBadgeProperties(StyleHelper.Laser, AppStrings.CustomRole)
        }, {
            Role.Partner,
            new StatusBadgeProperties(StyleHelper.Lawn, AppStrings.Partner)
        }};
}
