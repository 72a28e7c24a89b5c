/*
 * Describes a job's location either through a customer location entity or through a raw geo
 * address and name. When CustomerLocation is set its values take precedence; otherwise the fields
 * given to the second constructor are used.
 */
namespace JalneTia;

public class JobLocation
{
	private readonly GeoAddress _geoAddress;

	private readonly string _locationName;

	public CustomerLocationEntity CustomerLocation { get; }

	public GeoAddress GeoAddress => CustomerLocation?.GeoAddress ?? _geoAddress;

	public bool IsCustomerPhysicalAddress { get; }

	public string LocationName => CustomerLocation?.LocationName ?? _locationName;

	/// <summary>
	/// Without a customer location, this uses the stored GeoAddress's formatted address, which can
	/// also be null.
	/// </summary>
	public string FormattedAddress => CustomerLocation?.FormattedAddress ?? GeoAddress?.FormattedAddress;

	public JobLocation(CustomerLocationEntity customerLocation)
	{
		CustomerLocation = customerLocation;
	}

	public JobLocation(GeoAddress geoAddress, string locationName, bool isCustomerPhysicalAddress = false)
	{
		_geoAddress = geoAddress;
		_locationName = locationName;
		IsCustomerPhysicalAddress = isCustomerPhysicalAddress;
	}
}
