/*
 * Map data for a staff member: id and display name.
 */
namespace Mellatra.Core.Application.Map.Models;

public class StaffMemberMapData : IMapData
{
    public Guid Id { get; set; }
    
    public string Name { get; set; }
}
