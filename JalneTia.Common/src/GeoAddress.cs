using System;
using System.Threading.Tasks;

namespace JalneTia
{
	/// <summary>
	/// A street address with optional coordinates and place identifier. Location is a reference, so
	/// Clone makes copies that share it with the original.
	/// </summary>
	public class GeoAddress : ICloneable
	{

	    /// <summary>
        /// Gets or sets the street.
        /// </summary>
        /// <value>The street.</value>
        public string Street { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>The city.</value>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>The region.</value>
        public string Region { get; set; }

        /// <summary>
        /// Gets or sets the postal code.
        /// </summary>
        /// <value>The postal code.</value>
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>The country.</value>
        public string Country { get; set; }	

	    /// <summary>
        /// Gets or sets the short address.
        /// </summary>
        /// <value>The short address.</value>
        public string ShortAddress { get; set; }

        /// <summary>
        /// Gets or sets the formatted address.
        /// </summary>
        /// <value>The formatted address.</value>
        public string FormattedAddress { get; set; }

        /// <summary>
        /// Gets or sets the geo location.
        /// </summary>
        /// <value>The location.</value>
        public GeoLocation Location { get; set; }

        /// <summary>
        /// Gets or sets the place identifier.
        /// </summary>
        /// <value>The place identifier.</value>
        public string PlaceId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not we should retrieve place info.
        /// </summary>
        /// <value><c>true</c> if should retrieve place info; otherwise, <c>false</c>.</value>
        public bool ShouldRetrievePlaceInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:JalneTia.GeoAddress"/> class.
        /// </summary>
		public GeoAddress ()
		{
		}

	    /// <summary>
	    /// Initializes a new instance of the <see cref="T:JalneTia.GeoAddress"/> class.
	    /// </summary>
	    /// <param name="street">Street.</param>
	    /// <param name="city">City.</param>
	    /// <param name="region">Region.</param>
	    /// <param name="postalCode">Postal code.</param>
	    /// <param name="country">Country.</param>
	    /// <param name="latitude">Latitude.</param>
	    /// <param name="longitude">Longitude.</param>
	    /// <param name="placeId">Place identifier.</param>
	    public GeoAddress(
            string street, 
            string city, 
            string region, 
            string postalCode, 
            string country, 
            double? latitude, 
            double? longitude, 
            string placeId)
        {
            Street = street;
            City = city;
            Region = region;
            PostalCode = postalCode;
            Country = country;
            // Location is set only when both coordinates are present. A lone latitude or longitude
            // is dropped and Location stays null.
            if (latitude.HasValue && longitude.HasValue)
            {
                Location = new GeoLocation(latitude.Value, longitude.Value);
            }
            PlaceId = placeId;

            // FormattedAddress is always rebuilt from the parts here, so this constructor never
            // keeps a separately supplied formatted text.
            UpdateFormattedAddress();
        }

        /// <summary>
        /// Create a new <see cref="T:JalneTia.GeoAddress"/> or default (null).
        /// </summary>
        /// <returns>The new or default.</returns>
        /// <param name="street">Street.</param>
        /// <param name="city">City.</param>
        /// <param name="region">Region.</param>
        /// <param name="postalCode">Postal code.</param>
        /// <param name="country">Country.</param>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="placeId">Place identifier.</param>
        public static GeoAddress CreateNewOrDefault(
            string street, 
            string city, 
            string region, 
            string postalCode, 
            string country, 
            double? latitude, 
            double? longitude, 
            string placeId)
        {
            // Returns null only when every part is empty and the coordinate pair is incomplete.
            // One coordinate alone counts as empty, because the constructor would ignore it
            // anyway.
            if (string.IsNullOrEmpty(street) &&
                string.IsNullOrEmpty(city) &&
                string.IsNullOrEmpty(region) &&
                string.IsNullOrEmpty(postalCode) &&
                string.IsNullOrEmpty(country) &&
                (!latitude.HasValue || !longitude.HasValue) &&
                string.IsNullOrEmpty(placeId))
            {
                return null;
            }
            return new GeoAddress(street, city, region, postalCode, country, latitude, longitude, placeId);
        }

        /// <summary>
        /// Create a new <see cref="T:JalneTia.GeoAddress"/> or default (null).
        /// </summary>
        /// <returns>The new or default.</returns>
        /// <param name="formattedAddress">Formatted address.</param>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="placeId">Place identifier.</param>
        public static GeoAddress CreateNewOrDefault(
            string formattedAddress, 
            double? latitude, 
            double? longitude, 
            string placeId)
        {
            // Whitespace-only text counts as empty here. Unlike the other overload, a single
            // latitude or longitude is enough to create an address, though Location then stays
            // null.
            if (string.IsNullOrWhiteSpace(formattedAddress) &&
                !latitude.HasValue && !longitude.HasValue &&
                string.IsNullOrEmpty(placeId))
            {
                return null;
            }
            // Street, City and the other parts stay null, and UpdateFormattedAddress is not
            // called, so the given text is kept as is.
            return new GeoAddress
            {
                FormattedAddress = formattedAddress,
                Location = latitude.HasValue && longitude.HasValue ? new GeoLocation (latitude.Value, longitude.Value) : null,
                PlaceId = placeId
            };
        }

		public override string ToString ()
		{
            return FormattedAddress;
		}

        /// <summary>
        /// Clone this instance.
        /// </summary>
		public object Clone()
		{
            // Shallow copy. Location is shared, so changing its coordinates on the clone also
            // changes the original.
            return (GeoAddress)MemberwiseClone();
		}

        /// <summary>
        /// Gets the updated geo address.
        /// </summary>
        /// <returns>The updated geo address.</returns>
        public async Task<GeoAddress> GetUpdatedGeoAddress()
        {
            // Looks the place up only when flagged and a PlaceId exists. Otherwise, or when the
            // lookup returns null, this same instance is returned, not a copy.
            if (ShouldRetrievePlaceInfo && !string.IsNullOrEmpty (PlaceId)) {
                var place = await ServiceManager.Current.PlacesService.GetPlaceAsync(PlaceId, FormattedAddress);
                if (place == null) {
                    return this;
                }
                // The caller's formatted text wins over the one from the lookup unless ours is
                // empty.
                if (!string.IsNullOrEmpty(FormattedAddress)) {
                    place.FormattedAddress = FormattedAddress;
                }
                // This is a different object. Callers must use the result, because this instance
                // is left unchanged.
                return place;
            }
            return this;
        }

        /// <summary>
        /// Compares against loose values and does not override object.Equals. Coordinates compare
        /// as nullable doubles with exact equality. A null Location matches only when both latitude
        /// and longitude are null.
        /// </summary>
        public bool Equals(string formattedAddress, string street, string city, string region, string postalCode, string country, double? latitude, double? longitude, string placeId)
        {
            if (FormattedAddress == formattedAddress &&
                Street == street &&
                City == city &&
                Region == region &&
                PostalCode == postalCode &&
                Country == country &&
                Location?.Latitude == latitude &&
                Location?.Longitude == longitude &&
                PlaceId == placeId)
            {
                return true;
            }
            return false;
        }

        public bool Equals(string formattedAddress, double? latitude, double? longitude, string placeId)
        {
            if (FormattedAddress == formattedAddress &&
                Location?.Latitude == latitude &&
                Location?.Longitude == longitude &&
                PlaceId == placeId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overwrites any existing FormattedAddress, including text set by the four-argument
        /// factory.
        /// </summary>
        public void UpdateFormattedAddress()
        {
            FormattedAddress = AddressHelper.GetFormattedStreetAddress(Street, City, Region, PostalCode, Country);
        }
    }
}
