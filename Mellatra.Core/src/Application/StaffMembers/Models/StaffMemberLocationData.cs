/*
 * A staff member's last known position; FullName and Location start non-null, and LastUpdated
 * stays null until set.
 */
using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Application.StaffMembers.Models;

public class StaffMemberLocationData
{
    public Guid Id { get; set; }
    public string FullName { get; set; } = "";
    public Coordinates Location { get; set; } = new();
    public DateTime? LastUpdated { get; set; }
}
