/*
 * Message with the id of a newly added job task.
 */
namespace Mellatra.Core.Application.Messaging.Models.Jobs;

public class JobTaskAddedMessage : BaseMessage
{
    public Guid JobTaskId { get; set; }
}
