/*
 * Message with the optional id of a saved timesheet entry.
 */
namespace Mellatra.Core.Application.Messaging.Models.Timesheets;

public class TimesheetEntrySavedMessage : BaseMessage
{
    public Guid? Id { get; set; }
}
