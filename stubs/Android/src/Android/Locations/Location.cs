// Stands in for Android.Locations (Mono.Android): a Location fix's values and a LocationManager whose fixes a host feeds (SetLocation) to its listeners.
using Android.OS;

namespace Android.Locations
{
    public class Location : Java.Lang.Object, IParcelable
    {
        public Location(string provider) { Provider = provider; }
        public Location(Location l) { Provider = l.Provider; Latitude = l.Latitude; Longitude = l.Longitude; Altitude = l.Altitude; Accuracy = l.Accuracy; Bearing = l.Bearing; Speed = l.Speed; Time = l.Time; }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public float Bearing { get; set; }
        public float Speed { get; set; }
        public long Time { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public long ElapsedRealtimeNanos { get; set; }
        /// <summary>
        /// Android keeps a has-accuracy flag that the setter turns on. Here the flags come from the
        /// values, so an accuracy explicitly set to 0 reads as absent. The same holds for bearing
        /// and speed.
        /// </summary>
        public bool HasAccuracy => Accuracy > 0;
        public bool HasBearing => Bearing != 0;
        public bool HasSpeed => Speed != 0;
        public bool IsMock { get; set; }

        /// <summary>Great-circle distance in metres.</summary>
        public float DistanceTo(Location dest)
        {
            const double R = 6371008.8;
            double dLat = (dest.Latitude - Latitude) * System.Math.PI / 180, dLon = (dest.Longitude - Longitude) * System.Math.PI / 180;
            double a = System.Math.Sin(dLat / 2) * System.Math.Sin(dLat / 2) + System.Math.Cos(Latitude * System.Math.PI / 180) * System.Math.Cos(dest.Latitude * System.Math.PI / 180) * System.Math.Sin(dLon / 2) * System.Math.Sin(dLon / 2);
            return (float)(R * 2 * System.Math.Atan2(System.Math.Sqrt(a), System.Math.Sqrt(1 - a)));
        }
    }

    public interface ILocationListener : Android.Runtime.IJavaObject, IDisposable
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public const string FusedProvider = "fused";

        static Location _last;
        static readonly List<ILocationListener> Listeners = new List<ILocationListener>();

        public static bool Enabled { get; set; } = true;

        /// <summary>A new fix from the device's receiver: kept as the last known location and given to listeners and to the
        /// fused provider's requested updates.</summary>
        public static void SetLocation(Location location)
        {
            _last = location;
            foreach (var l in Listeners.ToList())
                l.OnLocationChanged(location);
            Android.Gms.Location.FusedLocationProviderClient.Deliver(location);
        }

        public bool IsProviderEnabled(string provider) => Enabled;
        public bool IsLocationEnabled => Enabled;
        public IList<string> GetProviders(bool enabledOnly) => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };
        public Location GetLastKnownLocation(string provider) => _last;
        /// <summary>
        /// The provider, minimum time and minimum distance are ignored. Each listener gets every
        /// fix that SetLocation feeds in.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener) => Listeners.Add(listener);
        public void RemoveUpdates(ILocationListener listener) => Listeners.Remove(listener);
    }
}
