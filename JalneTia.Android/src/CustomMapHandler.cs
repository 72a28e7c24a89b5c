/*
 * Hides the built-in location, compass, zoom and toolbar controls of Google Maps once the native
 * map is ready.
 */
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Microsoft.Maui.Maps.Handlers;

namespace JalneTia;

public class CustomMapHandler : MapHandler
{
	public CustomMapHandler()
	{
	}

    protected override void ConnectHandler(MapView platformView)
    {
        base.ConnectHandler(platformView);

        var callbackHandler = new MapCallbackHandler(this);
        // GetMapAsync calls OnMapReady later, when the GoogleMap exists, so these settings take
        // effect after ConnectHandler returns.
        PlatformView.GetMapAsync(callbackHandler);
    }

    /// <summary>
    /// Derives from Java.Lang.Object so that it can be passed to Java as an IOnMapReadyCallback.
    /// </summary>
    private sealed class MapCallbackHandler : Java.Lang.Object, IOnMapReadyCallback
    {
        private readonly IMapHandler _mapHandler;

        public MapCallbackHandler(IMapHandler mapHandler)
        {
            _mapHandler = mapHandler;
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            googleMap.UiSettings.MyLocationButtonEnabled = false;
            googleMap.UiSettings.CompassEnabled = false;
            googleMap.UiSettings.ZoomControlsEnabled = false;
            googleMap.UiSettings.MapToolbarEnabled = false;
        }
    }
}
