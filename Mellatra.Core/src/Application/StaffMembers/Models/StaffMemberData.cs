/*
 * Minimal staff member record holding an id and a full name.
 */
namespace Mellatra.Core.Application.StaffMembers.Models;

public class StaffMemberData
{
    public Guid Id { get; set; }
    public string FullName { get; set; }
}
