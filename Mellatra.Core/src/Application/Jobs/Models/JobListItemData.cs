/*
 * One row of a job list. The strings default to empty so they are never null, while Location may
 * be null.
 */
using Mellatra.Core.Application.GeoLocation.Models;

namespace Mellatra.Core.Application.Jobs.Models;

public class JobListItemData : Infrastructure.BaseData
{
    public string JobNumber { get; set; } = "";
    
    public string CustomerName { get; set; } = "";
    
    public string Address { get; set; } = "";

    public JobStatusData Status { get; set; }
    
    public Coordinates? Location { get; set; }
}
