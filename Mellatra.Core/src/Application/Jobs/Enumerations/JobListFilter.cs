/*
 * Job list filters, from the user's own jobs to all.
 */
namespace Mellatra.Core.Application.Jobs.Enumerations;

public enum JobListFilter
{
    MyNew,
    MyToday,
    MyActive,
    AllActive,
    All,
}
