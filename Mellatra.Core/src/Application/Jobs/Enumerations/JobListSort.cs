/*
 * Job list orderings; numbering starts at 1, so default(JobListSort) matches no member.
 */
namespace Mellatra.Core.Application.Jobs.Enumerations;

public enum JobListSort
{
    JobNumberAscending = 1,
    JobNumberDescending = 2,
    ScheduledAscending = 3,
    ScheduledDescending = 4,
}
