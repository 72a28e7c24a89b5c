/*
 * Message carrying a staff member's id and full name from the map.
 */
using Mellatra.Core.Application.Messaging.Models;

namespace Mellatra.Core.Application.Map.Messages;

public class MapStaffMemberSelectedMessage : BaseMessage
{
    public Guid Id { get; set; }
    
    public string FullName { get; set; }
}
