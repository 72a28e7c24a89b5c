/*
 * Permission outcomes with explicit values, where zero means Unknown and is the default.
 */
namespace Mellatra.Core.Infrastructure.AccessPermissions.Models;

public enum PermissionStatusType
{
    Unknown = 0,
    Denied = 1,
    Disabled = 2,
    Granted = 3,
    Restricted = 4,
    Limited = 5
}
