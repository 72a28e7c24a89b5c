/*
 * Summary fields for a single job: number, customer and site address.
 */
namespace Mellatra.Core.Application.Jobs.Models;

public class JobBriefData : Infrastructure.BaseData
{
    public string JobNumber { get; set; }
    
    public string CustomerName { get; set; }
    
    public string SiteAddress { get; set; }
}
