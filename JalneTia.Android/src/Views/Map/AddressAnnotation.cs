/*
 * Map pin for an address, titled with the formatted address and city, with an icon drawn from the
 * street name; it falls back to 0,0 when there is no location.
 */
using Android.Gms.Maps.Model;
using JalneTia.Framework.Extensions;

namespace JalneTia.Views.Map
{
    public class AddressAnnotation : MapAnnotation<GeoAddress>
    {
        public AddressAnnotation(GeoAddress item, MapControl mapControl) : base(item, mapControl)
        {
            Title = item.FormattedAddress;
            SubTitle = item.City;

            var bitmap = MapSymbols.GetAddressSymbol(item.Street, ShowLabels, GetDeviceDensity());
            AddMarkerToQueue(bitmap, Item.Location, this);
        }

        protected override LatLng Coordinate => Item.Location != null ? Item.Location.ToLatLng() : base.Coordinate;
    }
}
