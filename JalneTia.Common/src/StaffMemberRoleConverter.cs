using System;
using System.Globalization;

namespace JalneTia;

/// <summary>
/// A role with no badge of its own uses the Custom badge.
/// </summary>
public class StaffMemberRoleConverter : Microsoft.Maui.Controls.IValueConverter, Microsoft.Maui.Controls.Xaml.IMarkupExtension
{
    /// <summary>
    /// This function takes a staff member role and returns the badge to show for it, using the role's name as its text when it has one
    /// </summary>
    /// <param name="value"></param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any value that is not a RoleEntity is treated as Role.None.
        var role = value is RoleEntity roleEntity ? (Role)roleEntity.Id : Role.None;
        DefaultStaffMemberRoleIds.StaffMemberRole.TryGetValue((Role)role, out StatusBadgeProperties staffMemberRole);        
        
        if(staffMemberRole is null)
        {
            DefaultStaffMemberRoleIds.StaffMemberRole.TryGetValue(Role.Custom, out staffMemberRole);
        }
        
        if (!string.IsNullOrEmpty((value as RoleEntity)?.Name))
        {
            // This sets the text on the badge object taken from the shared table, so the change
            // stays on that entry for later lookups. It throws if even the Custom badge is
            // missing.
            staffMemberRole.Text = (value as RoleEntity).Name;
        }

        return staffMemberRole;
    }

    /// <summary>
    /// This function does not do converstion, it just returns the value it was given, we don't need to convert anything
    /// </summary>
    /// <param name="value"></param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }

    public object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
