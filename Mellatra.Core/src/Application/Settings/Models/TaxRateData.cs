/*
 * One tax rate: id, description, decimal rate and an archived flag.
 */
namespace Mellatra.Core.Application.Settings.Models;

public class TaxRateData
{
    public Guid Id { get; set; }
    public string Description { get; set; }
    public decimal Rate { get; set; }
    public bool IsArchived { get; set; }
}
