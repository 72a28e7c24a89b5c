/*
 * Message carrying a new job list filter for the map.
 */
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Messaging.Models;

namespace Mellatra.Core.Application.Map.Messages;

public class MapJobFilterChangedMessage : BaseMessage
{
    public JobListFilter Filter { get; set; }
}
