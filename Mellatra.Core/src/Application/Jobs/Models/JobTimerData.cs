/*
 * Timer entry for a job: who started it, when, and whether it is paused.
 */
namespace Mellatra.Core.Application.Jobs.Models;

public class JobTimerData : Infrastructure.BaseData
{
    public bool IsPaused { get; set; }
    
    public Guid StaffMemberId { get; set; }
    
    public DateTime StartTime { get; set; }
}
