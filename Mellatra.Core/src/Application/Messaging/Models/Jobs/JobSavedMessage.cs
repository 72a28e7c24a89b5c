/*
 * Message with the optional id of a saved job.
 */
namespace Mellatra.Core.Application.Messaging.Models.Jobs;

public class JobSavedMessage : BaseMessage
{
    public Guid? JobId { get; set; }
}
