/*
 * Map pin for a staff member, titled with the full name; the subtitle depends on isSoleTrader, and
 * the icon is drawn from the name. It falls back to 0,0 when there is no location.
 */
using Android.Gms.Maps.Model;
using JalneTia.Framework;
using JalneTia.Framework.Extensions;

namespace JalneTia.Views.Map
{
    public class StaffMemberAnnotation : MapAnnotation<StaffMemberEntity>
    {
        public StaffMemberAnnotation(StaffMemberEntity item, bool isSoleTrader, MapControl mapControl) : base(item, mapControl)
        {
            Title = item.FullName;
            SubTitle = isSoleTrader ?
                AppStrings.MapViewSoleTraderAppointments : AppStrings.MapViewStaffMemberAppointments;

            var bitmap = MapSymbols.GetStaffMemberSymbol(Item.FullName, ShowLabels, GetDeviceDensity());
            AddMarkerToQueue(bitmap, Item.Location, this);
        }

        protected override LatLng Coordinate => Item.HasLocation ? Item.Location.ToLatLng() : base.Coordinate;
    }
}
