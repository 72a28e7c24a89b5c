/*
 * Message carrying the id of a job chosen on the map.
 */
using Mellatra.Core.Application.Messaging.Models;

namespace Mellatra.Core.Application.Map.Messages;

public class MapJobSelectedMessage : BaseMessage
{
    public Guid Id { get; set; }
}
