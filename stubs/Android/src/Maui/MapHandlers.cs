// Stands in for the Android part of Microsoft.Maui.Maps.Handlers (MapHandler, MapPinHandler, IMapHandler,
// IMapPinHandler) that the Maps package builds only for Android: the map handler's platform view is a Google MapView
// whose map takes the MAUI map's type, user location, pins and region; a pin handler's platform view is the
// MarkerOptions its pin becomes.
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace Microsoft.Maui.Maps.Handlers
{
    public interface IMapHandler : IViewHandler
    {
        new IMap VirtualView { get; }
        new MapView PlatformView { get; }
        GoogleMap Map { get; }
    }

    public interface IMapPinHandler : IElementHandler
    {
        new IMapPin VirtualView { get; }
        new MarkerOptions PlatformView { get; }
    }

    public partial class MapHandler : ViewHandler<IMap, MapView>, IMapHandler
    {
        /// <summary>
        /// Only map type, user location and pins are mapped; MAUI's mapper also covers traffic,
        /// scrolling, zooming and map elements.
        /// </summary>
        public static IPropertyMapper<IMap, IMapHandler> Mapper = new PropertyMapper<IMap, IMapHandler>(ViewMapper)
        {
            [nameof(IMap.MapType)] = MapMapType,
            [nameof(IMap.IsShowingUser)] = MapIsShowingUser,
            [nameof(IMap.Pins)] = MapPins,
        };

        public static CommandMapper<IMap, IMapHandler> CommandMapper = new CommandMapper<IMap, IMapHandler>(ViewCommandMapper)
        {
            [nameof(IMap.MoveToRegion)] = MapMoveToRegion,
        };

        public MapHandler() : base(Mapper, CommandMapper) { }

        public MapHandler(IPropertyMapper mapper = null, CommandMapper commandMapper = null) : base(mapper ?? Mapper, commandMapper ?? CommandMapper) { }

        public GoogleMap Map { get; private set; }

        protected override MapView CreatePlatformView() => new MapView(MauiContext.Context);

        protected override void ConnectHandler(MapView platformView)
        {
            base.ConnectHandler(platformView);
            platformView.GetMapAsync(new MapReadyCallback(this));
        }

        public static void MapMapType(IMapHandler handler, IMap map)
        {
            if (handler.Map != null)
                handler.Map.MapType = map.MapType switch
                {
                    MapType.Satellite => GoogleMap.MapTypeSatellite,
                    MapType.Hybrid => GoogleMap.MapTypeHybrid,
                    _ => GoogleMap.MapTypeNormal
                };
        }

        public static void MapIsShowingUser(IMapHandler handler, IMap map)
        {
            if (handler.Map != null)
                handler.Map.MyLocationEnabled = map.IsShowingUser;
        }

        // Each pin gets its own pin handler; the marker is made from the options that handler keeps.
        public static void MapPins(IMapHandler handler, IMap map)
        {
            if (handler.Map == null || handler.MauiContext == null)
                return;
            handler.Map.Clear();
            foreach (var pin in map.Pins)
                handler.Map.AddMarker((MarkerOptions)pin.ToHandler(handler.MauiContext).PlatformView);
        }

        public static void MapMoveToRegion(IMapHandler handler, IMap map, object arg)
        {
            // Only the span's centre is used, so the zoom level stays as it was; MAUI fits the
            // camera to the span's bounds instead.
            if (arg is MapSpan span && handler.Map != null)
                handler.Map.MoveCamera(CameraUpdateFactory.NewLatLng(new LatLng(span.Center.Latitude, span.Center.Longitude)));
        }

        void OnMapReady(GoogleMap map)
        {
            Map = map;
            UpdateValue(nameof(IMap.MapType));
            UpdateValue(nameof(IMap.IsShowingUser));
            UpdateValue(nameof(IMap.Pins));
        }

        sealed class MapReadyCallback : Java.Lang.Object, IOnMapReadyCallback
        {
            readonly MapHandler _handler;

            public MapReadyCallback(MapHandler handler) => _handler = handler;

            public void OnMapReady(GoogleMap googleMap) => _handler.OnMapReady(googleMap);
        }
    }

    public partial class MapPinHandler : ElementHandler<IMapPin, MarkerOptions>, IMapPinHandler
    {
        public static IPropertyMapper<IMapPin, IMapPinHandler> Mapper = new PropertyMapper<IMapPin, IMapPinHandler>(ElementMapper)
        {
            [nameof(IMapPin.Location)] = MapLocation,
            [nameof(IMapPin.Label)] = MapLabel,
            [nameof(IMapPin.Address)] = MapAddress,
        };

        public MapPinHandler() : base(Mapper) { }

        public MapPinHandler(IPropertyMapper mapper) : base(mapper ?? Mapper) { }

        protected override MarkerOptions CreatePlatformElement() => new MarkerOptions();

        public static void MapLocation(IMapPinHandler handler, IMapPin pin)
        {
            if (pin.Location != null)
                handler.PlatformView.SetPosition(new LatLng(pin.Location.Latitude, pin.Location.Longitude));
        }

        public static void MapLabel(IMapPinHandler handler, IMapPin pin) => handler.PlatformView.SetTitle(pin.Label);

        public static void MapAddress(IMapPinHandler handler, IMapPin pin) => handler.PlatformView.SetSnippet(pin.Address);
    }
}
