namespace JalneTia
{
    /// <summary>
    /// A point on the map in degrees. A fix from the device also carries its speed (m/s), course
    /// (degrees) and accuracy (metres), -1 where unknown, and the tracking method that gave it; a
    /// point found for an address carries the place id it was found under.
    /// </summary>
    public class GeoLocation
    {
        private const double EarthRadiusMetres = 6371000;

        public GeoLocation()
        {
        }

        public GeoLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public GeoLocation(double latitude, double longitude, double? speed, double? course, double? accuracy, GeoLocationTrackingMethod trackingMethod)
            : this(latitude, longitude)
        {
            Speed = speed;
            Course = course;
            Accuracy = accuracy;
            TrackingMethod = trackingMethod;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Speed { get; set; }

        public double? Course { get; set; }

        public double? Accuracy { get; set; }

        public GeoLocationTrackingMethod TrackingMethod { get; set; }

        public string PlaceId { get; set; }

        /// <summary>
        /// True when both coordinates are numbers within their ranges.
        /// </summary>
        public bool IsValid => Latitude >= -90 && Latitude <= 90 && Longitude >= -180 && Longitude <= 180;

        public GeoLocation Clone() => (GeoLocation)MemberwiseClone();

        /// <summary>
        /// The great-circle distance in metres (haversine).
        /// </summary>
        public double DistanceTo(GeoLocation other)
        {
            double dLatitude = ToRadians(other.Latitude - Latitude);
            double dLongitude = ToRadians(other.Longitude - Longitude);
            double a = Math.Pow(Math.Sin(dLatitude / 2), 2)
                       + Math.Cos(ToRadians(Latitude)) * Math.Cos(ToRadians(other.Latitude)) * Math.Pow(Math.Sin(dLongitude / 2), 2);
            return 2 * EarthRadiusMetres * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>
        /// Moves the point by the given metres north and east (negative for south and west).
        /// </summary>
        public void Offset(double latitudeMetres, double longitudeMetres)
        {
            double latitude = Latitude;
            Latitude += latitudeMetres / EarthRadiusMetres * 180 / Math.PI;
            Longitude += longitudeMetres / (EarthRadiusMetres * Math.Cos(ToRadians(latitude))) * 180 / Math.PI;
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180;
    }
}
