/*
 * Kinds of map pin: staff member, address or job.
 */
namespace Mellatra.Core.Application.Map.Enumerations;

public enum MapPinType
{
    StaffMember,
    Address,
    Job
}
