/*
 * Map data for a job: id, number, status and address. The position is held by MapPinData.
 */
using Mellatra.Core.Application.Jobs.Models;

namespace Mellatra.Core.Application.Map.Models;

public class JobMapData : IMapData
{
    public Guid Id { get; set; }
    
    public string JobNumber { get; set; }
    
    public JobStatusData Status { get; set; }
    
    public string Address { get; set; }
}
