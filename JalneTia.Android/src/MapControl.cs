/*
 * Wraps a Google Maps SupportMapFragment and exposes map readiness, loading, camera moves and
 * marker additions as .NET events. Callers create the fragment with InitializeMapFragment, then
 * call GetMapAsync; the ready callback stores the map, hooks camera and marker-click events,
 * applies the stored Mode, raises OnMapIsReady, then adds markers queued while the map was absent.
 * Selection hides the info windows of tracked markers, and a one-shot camera handler shows the new
 * marker's window.
 */
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using AndroidX.Core.Location;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Exception = System.Exception;

namespace JalneTia;

public class MapControl : Java.Lang.Object,
                          INotifyPropertyChanged
{
    #region Properties

    public event EventHandler<GoogleMap> OnMapIsReady;
    public event Action OnMapIsLoaded;
    public event EventHandler<LatLng> OnMapBoundsChange;
    public event EventHandler<Dictionary<Marker, Type>> OnMarkerAdded;
    /// <summary>
    /// Clicks append to this list and only SelectMarker clears it, so it can hold several markers
    /// whose info windows the next selection hides.
    /// </summary>
    public List<Marker> SelectedMarkers { get; private set; }
    public float DeviceDensityDpi { get; }
    public bool IsMapReady { get; private set; }

    public MapMode Mode
    {
        get => _mode;
        set
        {
            if (_mode == value)
                return;

            _mode = value;

            // Before the map exists the mode is only stored and HandleOnMapReady applies it; Road
            // maps to the normal type and every other mode to hybrid.
            if (_map != null)
            {
                _map.MapType = _mode == MapMode.Road
                    ? GoogleMap.MapTypeNormal
                    : GoogleMap.MapTypeHybrid;
            }

            RaisePropertyChanged(nameof(Mode));
        }
    }

    #endregion

    #region Class Variables

    private readonly MapReadyCallback _mapReady;
    private readonly MainActivity _mainActivity;
    private Marker _popUpMarker;
    private GoogleMap _map;
    private GoogleMapOptions _options;
    private SupportMapFragment _mapFragment;
    /// <summary>
    /// Gets one HandleOnMapReadyForMarkers subscription per marker queued before the map existed.
    /// </summary>
    private event EventHandler OnMapReadyForMarkers;
    /// <summary>
    /// Keyed by the options object, so queuing the same MarkerOptions instance twice makes
    /// Dictionary.Add throw.
    /// </summary>
    private readonly Dictionary<MarkerOptions, Type> _markerOptionsQueue = new Dictionary<MarkerOptions, Type>();
    private MapLoadedCallback _mapLoadedCallback;
    private MapMode _mode;

    /// <summary>
    /// Pixel rectangle of the map view; the rectangle stays empty (width 0) until the fragment has
    /// a view, which GetUpdatedMapBounds treats as no margin.
    /// </summary>
    public Rect Bounds
    {
        get
        {
            Rect bounds = new Rect();
            _mapFragment?.View?.GetDrawingRect(bounds);
            return bounds;
        }
    }

    //captures the markers selected to preform the 'deselect' operation on the next selection
    #endregion

    #region Constructors

    public MapControl(MainActivity mainActivity)
    {
        _mapReady = new MapReadyCallback();
        _mapReady.OnMapReadyFinsihed += HandleOnMapReady;
        SelectedMarkers = new List<Marker>();
        _mainActivity = mainActivity;
        DeviceDensityDpi = mainActivity.Resources.DisplayMetrics.Density;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Must run before GetMapAsync, which uses the stored fragment; the map starts in normal type
    /// with no zoom buttons.
    /// </summary>
    public SupportMapFragment InitializeMapFragment()
    {
        _options = new GoogleMapOptions().InvokeMapType((int)GoogleMap.MapTypeNormal)
                                         .InvokeZoomControlsEnabled(false);
        _mapFragment = SupportMapFragment.NewInstance(_options);
        return _mapFragment;
    }

    /// <summary>
    /// Camera errors go to ExceptionHelper instead of reaching the caller.
    /// </summary>
    public void SetMapRegion(LatLngBounds region)
    {
        try
        {
            MoveCameraToRegion(region);
        }
        catch (Exception ex)
        {
            ExceptionHelper.HandleException(ex);
        }
    }

    private void MoveCameraToRegion(LatLngBounds region)
    {
        if (_map == null || _mapFragment == null)
            return;

        LatLng currentCoords = _map?.CameraPosition?.Target;

        if (ValidRegionCoordinates(region))
        {
            // Padding is in pixels and drops to 0 when the view is missing or either side is 30 px
            // or less; a 25 px tall view, for example, gets no padding.
            var padding = 30;

            if (_mapFragment.View == null || _mapFragment.View.Width <= padding || _mapFragment.View.Height <= padding)
            {
                padding = 0;
            }

            // Animates for 1500 ms with no completion callback.
            _map?.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(region,
                                                                  padding),
                              1500,
                              null);
            return;
        }

        if (ValidCoordinates(currentCoords))
        {
            _map?.AnimateCamera(CameraUpdateFactory.NewLatLng(new LatLng(0,
                                                                        0)));
            return;
        }
    }

    public MainActivity GetMainActivity()
    {
        return _mainActivity;
    }

    /// <summary>
    /// Requires InitializeMapFragment first; the map arrives later through MapReadyCallback and
    /// HandleOnMapReady.
    /// </summary>
    public void GetMapAsync()
    {
        _mapFragment.GetMapAsync(_mapReady);
    }
    public void DeselectMarkers(List<Marker> markers)
    {
        markers.ForEach(m => { m.HideInfoWindow(); });
    }

    public void SelectMarker(Marker marker,
                             bool useZoomLevel)
    {
        // Hides every tracked info window, then tracks only the new marker.
        DeselectMarkers(SelectedMarkers);
        SelectedMarkers.Clear();
        SelectedMarkers.Add(marker);
        // Zoom 17 applies only when useZoomLevel is true; otherwise the camera pans and keeps its
        // current zoom.
        ZoomToMarker(marker,
                   17,
                   useZoomLevel);
    }

    public void AddMarker(MarkerOptions markerOptions,
                          Type callingType)
    {
        //if we havent finished preparing the map or layers and we add a marker, the
        //manager complains, so queue them for later
        if (_map == null)
        {
            // Options are held until the map is ready, and each queued marker adds one handler
            // subscription.
            _markerOptionsQueue.Add(markerOptions,
                                    callingType);
            OnMapReadyForMarkers += HandleOnMapReadyForMarkers;
            return;
        }

        //the map is ready, so add the marker
        Marker marker = _map.AddMarker(markerOptions);
        OnMarkerAdded?.Invoke(this,
            new Dictionary<Marker, Type>() { { marker, callingType } });
    }

    public void RemoveMarker(Marker marker)
    {
        marker.Remove();
    }

    public SupportMapFragment GetMapFragment()
    {
        return _mapFragment;
    }

    public LatLngBounds GetUpdatedMapBounds(GeoBounds currentBounds)
    {
        // When currentBounds is null the app default is used. Inflate moves the corners in place,
        // so it works on a copy and neither the caller's bounds nor that default change.
        GeoBounds bounds = currentBounds ?? AppContext.Current?.DefaultMapBounds;

        if (bounds == null)
            return null;

        bounds = new GeoBounds { SouthWest = bounds.SouthWest?.Clone(), NorthEast = bounds.NorthEast?.Clone(),
                                 SouthEast = bounds.SouthEast?.Clone(), NorthWest = bounds.NorthWest?.Clone() };

        // Example: a 3000 m wide area on a 600 px view gives 5 m per pixel, so both Inflate
        // arguments become 30 × 5 = 150 m; at width 0 the bounds stay unchanged.
        if (Bounds.Width() > 0)
        {
            var pixelHeight = 30;

            var widthPixelRatio = bounds.WidthInMetres / Bounds.Width();

            var newSquareLength = pixelHeight * widthPixelRatio;

            bounds.Inflate(newSquareLength,
                           newSquareLength);
        }

        LatLng southWest = bounds.SouthWest != null
            ? new LatLng(bounds.SouthWest.Latitude,
                         bounds.SouthWest.Longitude)
            : new LatLng(0,
                         0);

        LatLng northEast = bounds.NorthEast != null
            ? new LatLng(bounds.NorthEast.Latitude,
                         bounds.NorthEast.Longitude)
            : new LatLng(0,
                         0);

        return new LatLngBounds(southWest,
                                northEast);
    }

    /// <summary>
    /// Recursively extends bounds by one point per call and removes each point from the caller's
    /// list, so the list is empty on return and recursion depth equals its count. Example: two
    /// points give bounds.Including(p1).Including(p2).
    /// </summary>
    public LatLngBounds GetMinimumMapBounds(LatLngBounds bounds,
                                            List<LatLng> markers)
    {
        if (!markers.Any())
        {
            return bounds;
        }

        LatLng newLocation = markers?.First();
        markers.Remove(newLocation);
        return GetMinimumMapBounds(bounds.Including(newLocation),
                                   markers);
    }

    #endregion

    #region Private Methods

    private bool ValidRegionCoordinates(LatLngBounds region)
    {
        return ValidCoordinates(region?.Center);
    }

    /// <summary>
    /// Both coordinates must be nonzero, so (0, 10) is rejected along with (0, 0).
    /// </summary>
    private bool ValidCoordinates(LatLng coords)
    {
        return coords?.Latitude != 0
               && coords?.Longitude != 0;
    }

    #endregion

    #region Notify Implementation

    public event PropertyChangedEventHandler PropertyChanged;

    public void RaisePropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this,
                                new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Event Handlers

    private void HandleOnMapReadyForMarkers(object sender,
                                            EventArgs e)
    {
        // Every subscription runs this from the same invocation list: the first drains the queue,
        // later ones find it empty, and each removes one subscription.
        OnMapReadyForMarkers -= HandleOnMapReadyForMarkers;
        foreach (KeyValuePair<MarkerOptions, Type> markerDetails in _markerOptionsQueue)
        {
            Marker marker = _map.AddMarker(markerDetails.Key);
            OnMarkerAdded?.Invoke(this,
                new Dictionary<Marker, Type>() { { marker, markerDetails.Value } });
        }

        _markerOptionsQueue.Clear();
    }

    private void HandleOnMapReady(object sender,
                                  GoogleMap googleMap)
    {
        // The map is stored before any handler runs, so AddMarker calls from OnMapIsReady handlers
        // go straight to the map, not the queue.
        _map = googleMap;
        _map.CameraChange += HandleCameraChange;
        _map.MarkerClick += HandleMarkerClick;
        IsMapReady = _map != null;
        _mapLoadedCallback = new MapLoadedCallback();
        _mapLoadedCallback.OnMapLoadedFinished += OnMapLoadedFinished;
        _map.SetOnMapLoadedCallback(_mapLoadedCallback);

        // Applies a Mode set before the map was ready.
        _map.MapType = _mode == MapMode.Road ? GoogleMap.MapTypeNormal : GoogleMap.MapTypeHybrid;

        // Ready subscribers run before queued markers are added, so queued OnMarkerAdded reports
        // follow OnMapIsReady.
        InvokeOnMapReadyHandlers();
        InvokeOnMapReadyForMarkersHandlers();
        _mapReady.OnMapReadyFinsihed -= HandleOnMapReady;
    }

    private void OnMapLoadedFinished()
    {
        OnMapIsLoaded?.Invoke();
        _mapLoadedCallback.OnMapLoadedFinished -= OnMapLoadedFinished;
    }

    private void InvokeOnMapReadyForMarkersHandlers()
    {
        // The invocation list is copied first, so handlers that unsubscribe while running do not
        // disturb the loop; an exception here reaches the ready callback wrapped by DynamicInvoke.
        EventHandler handler = OnMapReadyForMarkers;
        handler?.GetInvocationList()
           .ForEach(x => x.DynamicInvoke(this,
                                EventArgs.Empty));
    }

    private void InvokeOnMapReadyHandlers()
    {
        EventHandler<GoogleMap> handler = OnMapIsReady;
        handler?.GetInvocationList()
           .ForEach(x => {
               // Each subscriber is invoked separately and its exceptions are discarded, so one
               // failing subscriber does not stop the rest.
               try
               {
                   x.DynamicInvoke(this,
                                 _map);
               }
               catch
               {
               }
           });
    }

    private void HandleMarkerClick(object sender,
                                   GoogleMap.MarkerClickEventArgs e)
    {
        if (SelectedMarkers != null)
        {
            SelectedMarkers.Add(e.Marker);
        }
        else
        {
            SelectedMarkers = new List<Marker>() { e.Marker };
        }

        if (!e.Marker.IsInfoWindowShown)
        {
            e.Marker.ShowInfoWindow();
        }
    }

    private void HandleCameraChange(object sender,
                                    GoogleMap.CameraChangeEventArgs e)
    {
        // Only the camera target is reported, copied into a new LatLng; zoom and bearing are
        // dropped.
        LatLng mapBounds = new LatLng(e.Position.Target.Latitude,
                                   e.Position.Target.Longitude);
        OnMapBoundsChange?.Invoke(this,
            mapBounds);
    }

    private void ZoomToMarker(Marker marker,
                              int zoomLevel,
                              bool useZoomLevel)
    {
        CameraUpdate action = useZoomLevel
            ? CameraUpdateFactory.NewLatLngZoom(marker.Position,
                                                zoomLevel)
            : CameraUpdateFactory.NewLatLng(marker.Position);
        // One-shot handler: the first camera change after the animation starts shows this marker's
        // info window and unsubscribes itself.
        _map.CameraChange += HandleMakerZoomCameraChange;
        _popUpMarker = marker;
        _map.AnimateCamera(action,
                           1000,
                           null);
    }

    private void HandleMakerZoomCameraChange(object sender,
                                             GoogleMap.CameraChangeEventArgs e)
    {
        // Unsubscribes at once, so later camera changes do not reopen the info window.
        _map.CameraChange -= HandleMakerZoomCameraChange;

        if (_popUpMarker != null)
        {
            _popUpMarker.ShowInfoWindow();
            _popUpMarker = null;
        }
    }
    #endregion

    #region Disposal

    /// <summary>
    /// Releases the Java peers of the map and fragment and clears both fields, so
    /// MoveCameraToRegion and Bounds afterwards treat the control as not ready.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        _map?.Dispose();
        _mapFragment?.Dispose();
        _map = null;
        _mapFragment = null;
        base.Dispose(disposing);
    }

    /// <summary>
    /// Derives from Java.Lang.Object so it can be passed to the Java map API as its loaded
    /// listener.
    /// </summary>
    private class MapLoadedCallback : Java.Lang.Object,
                                      GoogleMap.IOnMapLoadedCallback
    {
        #region Method

        public Action OnMapLoadedFinished;

        public void OnMapLoaded()
        {
            OnMapLoadedFinished?.Invoke();
        }

        #endregion
    }

    private class MapReadyCallback : Java.Lang.Object,
                                     IOnMapReadyCallback
    {
        #region Event Handlers

        public event EventHandler<GoogleMap> OnMapReadyFinsihed;

        public void OnMapReady(GoogleMap googleMap)
        {
            OnMapReadyFinsihed?.Invoke(this,
                googleMap);
        }

        #endregion
    }

    #endregion
}
