// Stands in for Google Play services (Xamarin.GooglePlayServices.Maps, .Location, .Tasks, .Basement): a map that keeps
// its markers, camera and start options, a fused location client that answers with the device stand-in's last known location and
// gives each new fix to the updates requested (a callback on its looper, a PendingIntent sent with the result), and tasks that
// complete at once. Play services count as available.
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using View = Android.Views.View;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Always reports Success, whatever the device holds, so code that handles missing or
        /// outdated Play services never runs here. The real call checks the installed services.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception
    {
        public ApiException(string message) : base(message) { }
        public int StatusCode { get; set; }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener : IJavaObject { void OnSuccess(Java.Lang.Object result); }
    public interface IOnFailureListener : IJavaObject { void OnFailure(Java.Lang.Exception e); }
    public interface IOnCompleteListener : IJavaObject { void OnComplete(Task task); }

    /// <summary>A finished task: listeners added later run straight away.</summary>
    public class Task : Java.Lang.Object
    {
        public Task(Java.Lang.Object result, Java.Lang.Exception exception = null) { Result = result; Exception = exception; }

        public Java.Lang.Object Result { get; }
        public Java.Lang.Exception Exception { get; }
        public bool IsComplete => true;
        public bool IsSuccessful => Exception == null;

        public Task AddOnSuccessListener(IOnSuccessListener listener) { if (IsSuccessful) listener.OnSuccess(Result); return this; }
        public Task AddOnFailureListener(IOnFailureListener listener) { if (!IsSuccessful) listener.OnFailure(Exception); return this; }
        public Task AddOnCompleteListener(IOnCompleteListener listener) { listener.OnComplete(this); return this; }
    }
}

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;

        public int Priority { get; private set; }
        public long IntervalMillis { get; private set; }
        public long MinUpdateIntervalMillis { get; private set; }
        public float MinUpdateDistanceMeters { get; private set; }
        public long MaxUpdateDelayMillis { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly LocationRequest _request = new LocationRequest();
            public Builder(int priority, long intervalMillis) { _request.Priority = priority; _request.IntervalMillis = intervalMillis; }
            public Builder(long intervalMillis) { _request.IntervalMillis = intervalMillis; }
            public Builder SetPriority(int priority) { _request.Priority = priority; return this; }
            public Builder SetMinUpdateIntervalMillis(long millis) { _request.MinUpdateIntervalMillis = millis; return this; }
            public Builder SetMinUpdateDistanceMeters(float meters) { _request.MinUpdateDistanceMeters = meters; return this; }
            public Builder SetIntervalMillis(long millis) { _request.IntervalMillis = millis; return this; }
            public Builder SetMaxUpdateDelayMillis(long millis) { _request.MaxUpdateDelayMillis = millis; return this; }
            public LocationRequest Build() => _request;
        }
    }

    public class LocationResult : Java.Lang.Object
    {
        public LocationResult(IList<global::Android.Locations.Location> locations) { Locations = locations; }
        public IList<global::Android.Locations.Location> Locations { get; }
        public global::Android.Locations.Location LastLocation => Locations.LastOrDefault();
        public static bool HasResult(Intent intent) => intent?.HasExtra(ExtraKey) == true;
        /// <summary>
        /// The extra is read as a single Location, as Deliver puts it, so the result holds one fix.
        /// Play services puts a whole LocationResult in this extra, which may batch several fixes.
        /// </summary>
        public static LocationResult ExtractResult(Intent intent) => HasResult(intent) ? new LocationResult(new List<global::Android.Locations.Location> { (global::Android.Locations.Location)intent.GetParcelableExtra(ExtraKey) }) : null;
        internal const string ExtraKey = "com.google.android.gms.location.EXTRA_LOCATION_RESULT";
    }

    /// <summary>Each fix reaches OnLocationResult, which raises LocationResult unless a subclass overrides it.</summary>
    public class LocationCallback : Java.Lang.Object
    {
        public event EventHandler<LocationCallbackResultEventArgs> LocationResult;

        public virtual void OnLocationResult(LocationResult result) => LocationResult?.Invoke(this, new LocationCallbackResultEventArgs(result));
    }

    public class LocationCallbackResultEventArgs : EventArgs
    {
        public LocationCallbackResultEventArgs(LocationResult result) { Result = result; }
        public LocationResult Result { get; }
    }

    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient(context);
    }

    public interface IFusedLocationProviderClient : IJavaObject
    {
        Android.Gms.Tasks.Task LastLocation { get; }
        Task<global::Android.Locations.Location> GetLastLocationAsync();
        Android.Gms.Tasks.Task RequestLocationUpdates(LocationRequest request, LocationCallback callback, Looper looper);
        Android.Gms.Tasks.Task RequestLocationUpdates(LocationRequest request, Android.App.PendingIntent intent);
        Android.Gms.Tasks.Task RemoveLocationUpdates(LocationCallback callback);
        Android.Gms.Tasks.Task RemoveLocationUpdates(Android.App.PendingIntent intent);
        System.Threading.Tasks.Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper);
        System.Threading.Tasks.Task RequestLocationUpdatesAsync(LocationRequest request, Android.App.PendingIntent intent);
        System.Threading.Tasks.Task RemoveLocationUpdatesAsync(LocationCallback callback);
        System.Threading.Tasks.Task RemoveLocationUpdatesAsync(Android.App.PendingIntent intent);
    }

    /// <summary>Answers with the last known location the device stand-in's LocationManager holds; the updates requested are
    /// the device's (any client removes them), and each fix the LocationManager gets reaches them.</summary>
    public class FusedLocationProviderClient : Java.Lang.Object, IFusedLocationProviderClient
    {
        readonly Context _context;
        static readonly List<(LocationRequest Request, object Target)> _requests = new List<(LocationRequest, object)>();
        static readonly Dictionary<LocationCallback, Looper> _loopers = new Dictionary<LocationCallback, Looper>();

        public FusedLocationProviderClient(Context context) { _context = context; }

        /// <summary>A new fix: a callback gets it on its looper, a PendingIntent is sent with it as its LocationResult.</summary>
        internal static void Deliver(global::Android.Locations.Location location)
        {
            List<object> targets;
            lock (_requests)
                targets = _requests.Select(r => r.Target).ToList();
            // Every fix reaches every target, whatever its request's priority, interval or minimum
            // distance. Play services uses those to throttle and filter updates.
            foreach (var target in targets)
            {
                // A callback registered with a null looper hears on the main looper here. Play
                // services calls it on the looper of the thread that asked.
                if (target is LocationCallback callback)
                    new Handler(_loopers.GetValueOrDefault(callback) ?? Looper.MainLooper).Post(() => callback.OnLocationResult(new LocationResult(new List<global::Android.Locations.Location> { location })));
                else if (target is Android.App.PendingIntent operation)
                    new Handler(Looper.MainLooper).Post(() => operation.Send(Android.App.Application.Context, 0, new Intent().PutExtra(LocationResult.ExtraKey, location)));
            }
        }

        /// <summary>
        /// The fix comes from the GPS provider alone, and is null when the LocationManager holds
        /// none. The fused provider in Play services draws on GPS, network and other sources.
        /// </summary>
        global::Android.Locations.Location Last => (_context.GetSystemService(Context.LocationService) as LocationManager)?.GetLastKnownLocation(LocationManager.GpsProvider);

        public Task<global::Android.Locations.Location> GetLastLocationAsync() => System.Threading.Tasks.Task.FromResult(Last);
        public Android.Gms.Tasks.Task LastLocation => new Android.Gms.Tasks.Task(Last);

        /// <summary>The updates requested now (a host reads what the app asked for).</summary>
        public static IReadOnlyList<(LocationRequest Request, object Target)> Requests { get { lock (_requests) return _requests.ToList(); } }

        static void Add(LocationRequest request, object target, Looper looper = null)
        {
            lock (_requests)
            {
                // Asking again with the same callback or PendingIntent adds a second entry, so
                // each fix reaches it twice until it is removed. Play services replaces the
                // earlier request instead.
                _requests.Add((request, target));
                if (target is LocationCallback callback)
                    _loopers[callback] = looper;
            }
        }

        // A PendingIntent is the same request when it names the same component, action and request code (PendingIntent.Equals).
        static void Remove(object target)
        {
            lock (_requests)
                _requests.RemoveAll(r => r.Target.Equals(target));
        }

        public System.Threading.Tasks.Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            Add(request, callback, looper);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task RequestLocationUpdatesAsync(LocationRequest request, Android.App.PendingIntent intent)
        {
            Add(request, intent);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task RemoveLocationUpdatesAsync(LocationCallback callback) { Remove(callback); return System.Threading.Tasks.Task.CompletedTask; }
        public System.Threading.Tasks.Task RemoveLocationUpdatesAsync(Android.App.PendingIntent intent) { Remove(intent); return System.Threading.Tasks.Task.CompletedTask; }

        public Android.Gms.Tasks.Task RequestLocationUpdates(LocationRequest request, LocationCallback callback, Looper looper) { Add(request, callback, looper); return new Android.Gms.Tasks.Task(null); }
        public Android.Gms.Tasks.Task RequestLocationUpdates(LocationRequest request, Android.App.PendingIntent intent) { Add(request, intent); return new Android.Gms.Tasks.Task(null); }
        public Android.Gms.Tasks.Task RemoveLocationUpdates(LocationCallback callback) { Remove(callback); return new Android.Gms.Tasks.Task(null); }
        public Android.Gms.Tasks.Task RemoveLocationUpdates(Android.App.PendingIntent intent) { Remove(intent); return new Android.Gms.Tasks.Task(null); }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        /// <summary>
        /// Center and Including take plain minimum and maximum longitudes, with no wrap across the
        /// 180° meridian that the real LatLngBounds handles.
        /// </summary>
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
        public LatLngBounds Including(LatLng p) => new LatLngBounds(new LatLng(System.Math.Min(Southwest.Latitude, p.Latitude), System.Math.Min(Southwest.Longitude, p.Longitude)), new LatLng(System.Math.Max(Northeast.Latitude, p.Latitude), System.Math.Max(Northeast.Longitude, p.Longitude)));
        public bool Contains(LatLng p) => p.Latitude >= Southwest.Latitude && p.Latitude <= Northeast.Latitude && p.Longitude >= Southwest.Longitude && p.Longitude <= Northeast.Longitude;

        public class Builder : Java.Lang.Object
        {
            readonly List<LatLng> _points = new List<LatLng>();
            public Builder Include(LatLng point) { _points.Add(point); return this; }
            public LatLngBounds Build() => new LatLngBounds(new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)), new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
        }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor(image);
        /// <summary>
        /// The resource id is ignored and the descriptor holds no bitmap. The real factory loads
        /// the image from that resource.
        /// </summary>
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(null);
        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor(null);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public float AnchorU { get; private set; } = 0.5f;
        public float AnchorV { get; private set; } = 1f;
        public bool Visible { get; private set; } = true;
        public float ZIndex { get; private set; }

        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
        public MarkerOptions Anchor(float u, float v) { AnchorU = u; AnchorV = v; return this; }
        public MarkerOptions InvokeZIndex(float zIndex) { ZIndex = zIndex; return this; }
        public MarkerOptions SetZIndex(float zIndex) => InvokeZIndex(zIndex);
        public MarkerOptions InvokeVisible(bool visible) { Visible = visible; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions options, string id)
        {
            Id = id;
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
            Visible = options.Visible;
            ZIndex = options.ZIndex;
        }

        public string Id { get; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public BitmapDescriptor Icon { get; private set; }
        public bool Visible { get; set; }
        public float ZIndex { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public bool IsInfoWindowShown { get; private set; }
        internal bool Removed { get; private set; }

        public void SetIcon(BitmapDescriptor icon) => Icon = icon;
        public void ShowInfoWindow() => IsInfoWindowShown = true;
        public void HideInfoWindow() => IsInfoWindowShown = false;
        public void Remove() => Removed = true;
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback : IJavaObject { void OnMapReady(GoogleMap googleMap); }

    public class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { Apply = apply; }
        internal Func<CameraPosition, CameraPosition> Apply { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));
        /// <summary>
        /// Only the target moves, to the centre of the bounds. Zoom stays as it was and padding is
        /// ignored, whereas the real update zooms so the whole bounds fit inside the padded view.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(c => new CameraPosition(bounds.Center, c.Zoom, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing));
    }

    public class UiSettings : Java.Lang.Object
    {
        /// <summary>
        /// Zoom controls start off here, while the real UiSettings has them on by default.
        /// </summary>
        public bool ZoomControlsEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; } = true;
        public bool MapToolbarEnabled { get; set; } = true;
        public bool CompassEnabled { get; set; } = true;
        public bool RotateGesturesEnabled { get; set; } = true;
    }

    /// <summary>Keeps markers and the camera; PerformMarkerClick and PerformInfoWindowClick play taps.</summary>
    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;
        public const int MapTypeHybrid = 4;

        readonly List<Marker> _markers = new List<Marker>();
        int _nextId;

        public int MapType { get; set; } = MapTypeNormal;
        public bool MyLocationEnabled { get; set; }
        public bool TrafficEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        public IReadOnlyList<Marker> Markers => _markers.Where(m => !m.Removed).ToList();
        public IInfoWindowAdapter InfoWindowAdapter { get; private set; }

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<CameraChangeEventArgs> CameraChange;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options, "m" + _nextId++);
            _markers.Add(marker);
            return marker;
        }

        public void Clear() => _markers.Clear();
        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => InfoWindowAdapter = adapter;
        /// <summary>
        /// The callback runs at once, inside this call. The real map calls it later, once the map
        /// has finished rendering.
        /// </summary>
        public void SetOnMapLoadedCallback(IOnMapLoadedCallback callback) => callback?.OnMapLoaded();
        /// <summary>
        /// Padding is dropped, so it moves neither the camera centre nor the map controls as it
        /// does on a real map.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = update.Apply(CameraPosition);
            CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition));
        }

        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);

        /// <summary>The camera arrives at once, so the callback hears the animation finish.</summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
        {
            MoveCamera(update);
            callback?.OnFinish();
        }

        public interface ICancelableCallback : IJavaObject
        {
            void OnCancel();
            void OnFinish();
        }

        public bool PerformMarkerClick(Marker marker)
        {
            var args = new MarkerClickEventArgs(marker);
            MarkerClick?.Invoke(this, args);
            return args.Handled;
        }

        public void PerformInfoWindowClick(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

        public interface IOnMapLoadedCallback : IJavaObject { void OnMapLoaded(); }

        public interface IInfoWindowAdapter : IJavaObject
        {
            View GetInfoContents(Marker marker);
            View GetInfoWindow(Marker marker);
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
            public bool Handled { get; set; }
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }
            public CameraPosition Position { get; }
        }
    }

    public class MapView : Android.Widget.FrameLayout
    {
        readonly GoogleMap _map = new GoogleMap();

        public MapView(Context context) : base(context) { }
        public MapView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(_map);
        /// <summary>
        /// The lifecycle forwarders do nothing, so the map works without them. A real MapView needs
        /// each lifecycle call forwarded, starting with OnCreate.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
        public void OnLowMemory() { }
    }

    /// <summary>How a map starts: its type and whether it shows zoom controls.</summary>
    public class GoogleMapOptions : Java.Lang.Object
    {
        public int MapType { get; private set; } = GoogleMap.MapTypeNormal;
        public bool ZoomControlsEnabled { get; private set; } = true;
        public GoogleMapOptions InvokeMapType(int mapType) { MapType = mapType; return this; }
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) { ZoomControlsEnabled = enabled; return this; }
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        readonly GoogleMap _map = new GoogleMap();

        public static SupportMapFragment NewInstance() => new SupportMapFragment();

        public static SupportMapFragment NewInstance(GoogleMapOptions options)
        {
            var fragment = new SupportMapFragment();
            fragment._map.MapType = options.MapType;
            fragment._map.UiSettings.ZoomControlsEnabled = options.ZoomControlsEnabled;
            return fragment;
        }
        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(_map);
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new Android.Widget.FrameLayout(inflater.Context);
    }
}
