namespace JalneTia.Common.Infrastructure.Mappings.Places.Models;

/// <summary>
/// One address suggestion; Reference is the place id that the detail lookup takes.
/// </summary>
public class AutoCompleteAddressResult
{
    public string ShortAddress { get; set; }
    public string FormattedAddress { get; set; }
    public string Reference { get; set; }
}
