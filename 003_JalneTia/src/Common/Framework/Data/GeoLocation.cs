namespace JalneTia
{
    /// <summary>
    /// A point on the map in degrees.
    /// </summary>
    public class GeoLocation
    {
        public GeoLocation()
        {
        }

        public GeoLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public GeoLocation Clone() => new GeoLocation(Latitude, Longitude);
    }
}
