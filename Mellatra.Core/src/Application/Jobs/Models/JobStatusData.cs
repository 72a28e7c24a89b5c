/*
 * Job status with a numeric id, display text and a color stored as an integer.
 */
namespace Mellatra.Core.Application.Jobs.Models;

public class JobStatusData
{
    public int Id { get; set; }
    
    public string Description { get; set; } = "";
    
    public int Color { get; set; }
}
