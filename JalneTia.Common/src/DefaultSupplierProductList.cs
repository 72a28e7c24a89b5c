/*
 * Holds one supplier product list entry: its id, display name, country, optional industry,
 * supplier, enabled flag and update time.
 */
using System;

namespace JalneTia;

public class DefaultSupplierProductList
{
    public bool IsEnabled { get; set; }
    public Guid Id { get; set; }
    public string DisplayName { get; set; }
    public int CountryId { get; set; }
    public int? IndustryId { get; set; }
    public string SupplierName { get; set; }
    public DateTime LastUpdated { get; set; }
}
