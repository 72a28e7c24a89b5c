/*
 * Map settings holding only the job list filter.
 */
using Mellatra.Core.Application.Jobs.Enumerations;

namespace Mellatra.Core.Application.Map.Models;

public class MapSettingsData
{
    public JobListFilter JobListFilter { get; set; }
}
